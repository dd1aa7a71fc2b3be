namespace PriviZo.Form
{
    public enum PartingLineType
    {
        Row,
        Column
    }
}
