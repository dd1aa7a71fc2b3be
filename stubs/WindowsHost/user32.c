/* Stand-in for the Windows host's user32.dll: only what the parts call. There are no windows here,
   so focus moves nowhere and no window had it before. A table stands for the top-level windows: one
   for this process (GetActiveWindow) and one for each process the process plug-in starts; messages
   sent to them are kept as lines that HostStandIn_Record hands back, with the plug-in's calls. */
#include <stdio.h>
#include <string.h>
#include <unistd.h>

typedef unsigned short wchar16;
typedef int (*EnumProc)(void *hwnd, void *lparam);
struct CopyData { void *dwData; int cbData; void *lpData; };

static long windows[64];
static unsigned owners[64];
static int windowCount;
static long nextWindow = 0x10000;
static char records[256][512];
static int recordCount;

void *SetFocus(void *hWnd)
{
    return 0;
}

void HostStandIn_Keep(const char *line)
{
    if (recordCount < 256) snprintf(records[recordCount++], 512, "%s", line);
}

const char *HostStandIn_Record(int i)
{
    return i >= 0 && i < recordCount ? records[i] : NULL;
}

long HostStandIn_OpenWindow(unsigned pid)
{
    if (windowCount == 64) return 0;
    owners[windowCount] = pid;
    nextWindow += 4;
    return windows[windowCount++] = nextWindow;
}

void HostStandIn_CloseWindows(unsigned pid)
{
    for (int i = 0; i < windowCount; i++)
        if (owners[i] == pid) { windows[i] = windows[--windowCount]; owners[i--] = owners[windowCount]; }
}

void *GetActiveWindow(void)
{
    for (int i = 0; i < windowCount; i++)
        if (owners[i] == (unsigned)getpid()) return (void *)windows[i];
    return (void *)HostStandIn_OpenWindow((unsigned)getpid());
}

int EnumWindows(EnumProc proc, void *lparam)
{
    for (int i = 0; i < windowCount; i++)
        if (!proc((void *)windows[i], lparam)) break;
    return 1;
}

unsigned GetWindowThreadProcessId(void *hwnd, unsigned *pid)
{
    for (int i = 0; i < windowCount; i++)
        if (windows[i] == (long)hwnd) { if (pid) *pid = owners[i]; return owners[i]; }
    if (pid) *pid = 0;
    return 0;
}

/* A WM_COPYDATA block's text is kept as UTF-16 read down to ASCII. */
long SendMessage(void *hwnd, unsigned msg, void *wparam, void *lparam)
{
    char text[400] = "", line[512];
    if (!GetWindowThreadProcessId(hwnd, NULL)) return 0;
    if (msg == 0x004A && lparam) {
        struct CopyData *cd = lparam;
        const wchar16 *w = cd->lpData;
        int j = 0;
        for (int i = 0; i < cd->cbData / 2 && w[i] && j < 399; i++) text[j++] = w[i] < 0x80 ? (char)w[i] : '?';
        text[j] = 0;
        snprintf(line, sizeof line, "SendMessage %ld WM_COPYDATA %ld %ld %s", (long)hwnd, (long)wparam, (long)cd->dwData, text);
    } else {
        snprintf(line, sizeof line, "SendMessage %ld %u %ld", (long)hwnd, msg, (long)wparam);
    }
    HostStandIn_Keep(line);
    return 1;
}
