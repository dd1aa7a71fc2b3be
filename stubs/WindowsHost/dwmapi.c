/* Stand-in for the Windows host's dwmapi.dll: no compositor draws a frame or shadow; extending the
   frame into the window is accepted (S_OK). */

int DwmExtendFrameIntoClientArea(void *hwnd, const void *margins)
{
    return 0;
}
