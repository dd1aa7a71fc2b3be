namespace PriviZo.FlyingText3D
{
    public enum TextAdaption
    {
        Void,
        NoAdaption,
        Grow,
        AutoAdjustAll,
        AutoSizeFollow,
        Button = AutoAdjustAll,
        Show = NoAdaption
    }
}
