namespace PriviZo.Form
{
    public enum FormInsertDirection
    {
        UpSide,
        UnderSide,
        Left,
        Right
    }
}
