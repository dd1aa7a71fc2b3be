namespace PriviZo.FlyingText3D
{
    public enum VerticalAlign
    {
        UpperLeft,
        UpperCenter,
        MiddleCenter,
        LowerCenter,
        Top = UpperCenter,
        Center = MiddleCenter,
        Bottom = LowerCenter,
        MiddleTop = UpperCenter,
        MiddleBottom = LowerCenter
    }
}
