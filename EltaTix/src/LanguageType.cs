namespace EltaTix
{
    /// <summary>
    /// 界面语言（设置里的下拉序号即枚举值）
    /// </summary>
    public enum LanguageType
    {
        None = -1,
        SimplifiedChinese = 0,
        TraditionalChinese = 1,
        English = 2,
    }
}
