namespace PriviZo.FlyingText3D
{
    public enum RichTextTagType
    {
        BOLD,
        ITALIC,
        COLOR
    }
}
