namespace EltaTix
{
    /// <summary>
    /// 画质等级：the index in the project's quality level list
    /// </summary>
    public enum QualityLevel
    {
        Middle = 2,
        High = 3,
        V_High = 4,
    }
}
