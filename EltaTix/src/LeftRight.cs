namespace EltaTix
{
    public enum LeftRight
    {
        Left,
        Right,
    }
}
