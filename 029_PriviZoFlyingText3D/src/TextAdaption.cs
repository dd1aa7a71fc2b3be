namespace PriviZo.FlyingText3D
{
    public enum TextAdaption
    {
        Void,
        NoAdaption,
        Grow,
        AutoAdjustAll,
        AutoSizeFollow
    }
}
