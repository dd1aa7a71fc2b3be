/* Stand-in for the Windows host's user32.dll: only what the parts call. There are no windows here,
   so focus moves nowhere and no window had it before. A table stands for the top-level windows: one
   for this process (GetActiveWindow) and one for each process the process plug-in starts; messages
   sent to them are kept as lines that HostStandIn_Record hands back, with the plug-in's calls. Each
   window keeps what the editor sets on it (shown or not, its styles, its title); placing, focusing
   and layering it change nothing. A window has no child windows. */
#include <stdio.h>
#include <string.h>
#include <unistd.h>

typedef unsigned short wchar16;
typedef int (*EnumProc)(void *hwnd, void *lparam);
struct CopyData { void *dwData; int cbData; void *lpData; };

static long windows[64];
static unsigned owners[64];
static int shown[64];
static int styles[64][2];
static wchar16 titles[64][128];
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
    shown[windowCount] = 0;
    styles[windowCount][0] = styles[windowCount][1] = 0;
    titles[windowCount][0] = 0;
    nextWindow += 4;
    return windows[windowCount++] = nextWindow;
}

void HostStandIn_CloseWindows(unsigned pid)
{
    for (int i = 0; i < windowCount; i++)
        if (owners[i] == pid) {
            windows[i] = windows[--windowCount];
            owners[i] = owners[windowCount];
            shown[i] = shown[windowCount];
            styles[i][0] = styles[windowCount][0];
            styles[i][1] = styles[windowCount][1];
            memcpy(titles[i], titles[windowCount], sizeof titles[i]);
            i--;
        }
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

static int windowIndex(void *hwnd)
{
    for (int i = 0; i < windowCount; i++)
        if (windows[i] == (long)hwnd) return i;
    return -1;
}

int ShowWindow(void *hwnd, int cmd)
{
    int i = windowIndex(hwnd), was;
    char line[64];
    if (i < 0) return 0;
    was = shown[i];
    shown[i] = cmd != 0;
    snprintf(line, sizeof line, "ShowWindow %ld %d", (long)hwnd, cmd);
    HostStandIn_Keep(line);
    return was;
}

int IsWindowVisible(void *hwnd)
{
    int i = windowIndex(hwnd);
    return i >= 0 && shown[i];
}

/* GWL_STYLE (-16) and GWL_EXSTYLE (-20) are kept; other indexes read 0. */
int GetWindowLong(void *hwnd, int index)
{
    int i = windowIndex(hwnd);
    if (i < 0 || (index != -16 && index != -20)) return 0;
    return styles[i][index == -20];
}

int SetWindowLong(void *hwnd, int index, int value)
{
    int i = windowIndex(hwnd), old;
    if (i < 0 || (index != -16 && index != -20)) return 0;
    old = styles[i][index == -20];
    styles[i][index == -20] = value;
    return old;
}

int SetWindowText(void *hwnd, const wchar16 *text)
{
    int i = windowIndex(hwnd), n = 0;
    if (i < 0) return 0;
    while (text && text[n] && n < 127) { titles[i][n] = text[n]; n++; }
    titles[i][n] = 0;
    return 1;
}

int GetWindowText(void *hwnd, wchar16 *text, int max)
{
    int i = windowIndex(hwnd), n = 0;
    if (max <= 0) return 0;
    if (i >= 0)
        while (titles[i][n] && n < max - 1) { text[n] = titles[i][n]; n++; }
    text[n] = 0;
    return n;
}

int EnumChildWindows(void *parent, EnumProc proc, void *lparam)
{
    return 1;
}

int SetWindowPos(void *hwnd, void *after, int x, int y, int cx, int cy, unsigned flags)
{
    return windowIndex(hwnd) >= 0;
}

int MoveWindow(void *hwnd, int x, int y, int cx, int cy, int repaint)
{
    return windowIndex(hwnd) >= 0;
}

int SetForegroundWindow(void *hwnd)
{
    return windowIndex(hwnd) >= 0;
}

int SetLayeredWindowAttributes(void *hwnd, unsigned key, unsigned char alpha, unsigned flags)
{
    return windowIndex(hwnd) >= 0;
}

int ScreenToClient(void *hwnd, void *point)
{
    return windowIndex(hwnd) >= 0;
}
