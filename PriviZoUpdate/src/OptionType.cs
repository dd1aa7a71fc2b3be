namespace PriviZo.Update
{
    /// <summary>
    /// 更新程序的设置项
    /// </summary>
    public enum OptionType
    {
        DisplayLanguageUI,
        language,
    }
}
