namespace PriviZo.Form
{
    public enum FillingType
    {
        Color
    }
}
