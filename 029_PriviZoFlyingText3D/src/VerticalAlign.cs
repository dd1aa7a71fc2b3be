namespace PriviZo.FlyingText3D
{
    public enum VerticalAlign
    {
        UpperLeft,
        UpperCenter,
        MiddleCenter,
        LowerCenter
    }
}
