namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 段落的特殊格式：无、首行缩进、悬挂缩进
    /// </summary>
    public enum SpecialFormat
    {
        None,
        FirstLine,
        Hanging
    }
}
