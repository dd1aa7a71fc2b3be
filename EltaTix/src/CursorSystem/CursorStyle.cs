/*
 * Enumerates cursor looks. Members without an explicit value are numbered from zero in declaration
 * order, so inserting or reordering members changes the integer behind each stored style.
 */
namespace EltaTix.CursorSystem
{
    /// <summary>
    /// 光标样式
    /// </summary>
    public enum CursorStyle
    {
        Normal,
        Arrow,
        Cross,
        Cross_big,
        FarNear,
        Far,
        Near,
        Inverted_Cross,
        Rotate,
        Rotate_Anti_Clock,
        Rotate_Clockwise,
        Rotate_Hori,
        Rotate_Hori_Up,
        Rotate_Vert,
        Rotate_Vert_Up,
        Rotate_Vert_Down,
        Size_NS,
        Size_NWSE,
        Size_WE,
        SizeAll,
        Szie_NESW,
        Drag_Arrow,
        Input_H,
        Input_V,
        Split_Line_H,
        Split_Line_V,
        Hand,
        OS_Ibeam,
        OS_Wait,
        OS_Cross,
        OS_Uparrow,
        OS_SizeNWSE,
        OS_SzieNESW,
        OS_SizeWE,
        OS_SizeNS,
        OS_SizeAll,
        OS_No,
        OS_Hand,
        OS_Appstarting,
        OS_Helper,
        Undefined,
        /// <summary>
        /// CursorStyle_Text is an alias with the same value as OS_Ibeam, so a switch with a case
        /// for each fails to compile with a duplicate case label.
        /// </summary>
        CursorStyle_Text = OS_Ibeam,
    }
}
