namespace PriviZo.Form
{
    public enum PartingLineType
    {
        Row,
        Column,
        //横的分割线分开两行，竖的分开两列
        Horizontal = Row,
        Vertical = Column
    }
}
