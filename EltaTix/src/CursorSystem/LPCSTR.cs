/*
 * Lists system cursor resource ids whose values match the Win32 IDC_* constants. The numbers are
 * not contiguous (there are gaps after 32516 and 32646), so they cannot be reached by offsetting
 * from one base value.
 */
namespace EltaTix.CursorSystem
{
    /// <summary>
    /// 系统光标资源id
    /// </summary>
    public enum LPCSTR
    {
        IDC_ARROW = 32512,
        IDC_IBEAM = 32513,
        IDC_WAIT = 32514,
        IDC_CROSS = 32515,
        IDC_UPARROW = 32516,
        IDC_SIZE = 32640,
        IDC_ICON = 32641,
        IDC_SIZENWSE = 32642,
        IDC_SIZENESW = 32643,
        IDC_SIZEWE = 32644,
        IDC_SIZENS = 32645,
        IDC_SIZEALL = 32646,
        IDC_NO = 32648,
        IDC_HAND = 32649,
        IDC_APPSTARTING = 32650,
        IDC_HELP = 32651,
    }
}
