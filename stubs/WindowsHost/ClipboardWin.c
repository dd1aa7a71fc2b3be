/* Stand-in for the Windows host's ClipboardWin library, the system clipboard's listener. This host
   has no system clipboard, so the listener is never called and there is nothing to report. */

typedef void (*ClipboardChanged)(void *content, int type, int length);

int Init(void *mainWindowHandler)
{
    return 1;
}

void RegisterClipboardEvent(ClipboardChanged evt)
{
}

void GetSysClipboardData(void)
{
}

void Release(void)
{
}
