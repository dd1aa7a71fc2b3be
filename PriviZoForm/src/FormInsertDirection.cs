namespace PriviZo.Form
{
    public enum FormInsertDirection
    {
        UpSide,
        UnderSide,
        Left,
        Right,

        // The names the editor's table menus use for the same directions.
        FormInsertDirection_UP = UpSide,
        FormInsertDirection_DOWN = UnderSide,
        BOTTOM = UnderSide,
        FormInsertDirection_LEFT = Left,
        FormInsertDirection_RIGHT = Right,
        RIGHT = Right
    }
}
