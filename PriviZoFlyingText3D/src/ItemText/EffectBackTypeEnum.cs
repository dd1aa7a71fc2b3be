namespace PriviZo.FlyingText3D.ItemText
{
    /// <summary>
    /// 文字背景效果；None 为没有背景
    /// </summary>
    public enum EffectBackTypeEnum
    {
        None,
        PlainColorRect
    }
}
