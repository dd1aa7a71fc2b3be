namespace PriviZo.FlyingText3D
{
    public enum CharType
    {
        Char,
        CHAR = Char
    }
}
