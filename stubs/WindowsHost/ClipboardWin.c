/* Stand-in for the Windows host's ClipboardWin library, the system clipboard's listener. This host has no
   system clipboard, so the stand-in keeps one clipboard content, which HostStandIn_SetClipboard sets as
   another program's copy would: its bytes, their clipboard type (1 text, 8 picture, 15 files joined by "|")
   and length. The registered listener is called with it when it changes and when GetSysClipboardData asks. */
#include <stdlib.h>
#include <string.h>

typedef void (*ClipboardChanged)(void *content, int type, int length);

static ClipboardChanged listener;
static unsigned char *content;
static int contentType;
static int contentLength;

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
    if (listener && content)
        listener(content, contentType, contentLength);
}

void Release(void)
{
    listener = 0;
}

/* No data empties the clipboard, as it is at the host's start. */
void HostStandIn_SetClipboard(const void *data, int type, int length)
{
    unsigned char *copy;
    if (!data)
    {
        free(content);
        content = 0;
        return;
    }
    copy = malloc(length > 0 ? length : 1);
    if (!copy)
        return;
    if (length > 0)
        memcpy(copy, data, length);
    free(content);
    content = copy;
    contentType = type;
    contentLength = length;
    GetSysClipboardData();
}
