namespace EltaTix
{
    /// <summary>
    /// 资源区域（设置里的下拉序号即枚举值）
    /// </summary>
    public enum ResourceType
    {
        China = 0,
    }
}
