namespace PriviZo.FlyingText3D
{
    public enum TextAdaption
    {
        Void,
        NoAdaption,
        AutoAdjustAll,
        AutoSizeFollow
    }
}
