/* Stand-in for the Windows host's user32.dll: only what the parts call. There are no windows here,
   so focus moves nowhere and no window had it before. */

void *SetFocus(void *hWnd)
{
    return 0;
}
