/*
 * Enumerates cursor kinds for text, scaling, format brush, gizmo direction and rotation, text
 * input and its UI variants, item and hand buttons, and chart control.
 */
namespace PriviZo.ShapeComponent
{
    public enum ShapeCursorType
    {
        None,
        TextCrossLine,
        TextHorizontal,
        TextVertical,
        ScaleHorizontal,
        ScaleVertical,
        CursorArrow,
        FormatBrushAllText,
        FormatBurshPartText,
        GizmosMouseCursor,
        GizmosDirection1,
        GizmosDirection2,
        GizmosDirection3,
        GizmosDirection4,
        GizmosDirection5,
        GizmosRotate,
        GizmosForbid,
        InputText_H,
        InputText_V,
        InputText_Drag,
        InputText_Forbid,
        //墨刀界面上的光标
        InputText_UI_H,
        InputText_UI_V,
        MouseCrossItemButton,
        MouseHandButton,
        MouseNCtrlCursor,
        ChartControl,
        BanAutoback,
    }
}
