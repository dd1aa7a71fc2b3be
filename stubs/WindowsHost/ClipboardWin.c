/* Stand-in for the Windows host's ClipboardWin library, the system clipboard's listener. It keeps
   the callback it is given; this host has no system clipboard, so nothing is ever reported. */

typedef void (*ClipboardChanged)(void *content, int type, int length);

static ClipboardChanged listener;

int Init(void *mainWindowHandler)
{
    return 1;
}

void RegisterClipboardEvent(ClipboardChanged evt)
{
    listener = evt;
}

void GetSysClipboardData(void)
{
}

void Release(void)
{
    listener = 0;
}
