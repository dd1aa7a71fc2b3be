namespace EltaTix
{
    /// <summary>
    /// 界面比例适配方式
    /// </summary>
    public enum UIRatioFixType
    {
        /// <summary>
        /// Width is zero and therefore the default when nothing is set.
        /// </summary>
        Width,
        Height,
        Min,
    }
}
