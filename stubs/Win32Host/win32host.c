/* Stand-in for the Windows host the parts call: kernel32 (LoadLibrary, GetProcAddress, FreeLibrary and
   SetDllDirectory over dlopen), user32 (a table of windows, one for this process and one for each process
   started; EnumWindows, GetWindowThreadProcessId, GetActiveWindow, SendMessage) and ProcessPlugin.dll
   (StartProcess and CloseProcess: nothing is started, each start gets a process id and a window).
   Every call that is sent something is kept as a line that HostStandIn_Record hands back. */
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef unsigned short wchar16;
typedef int (*EnumProc)(void *hwnd, void *lparam);
struct CopyData { void *dwData; int cbData; void *lpData; };

static long windows[64];
static unsigned owners[64];
static int windowCount;
static unsigned nextPid = 4000;
static char *records[256];
static int recordCount;

static void record(const char *line)
{
    if (recordCount < 256) records[recordCount++] = strdup(line);
}

const char *HostStandIn_Record(int i)
{
    return i >= 0 && i < recordCount ? records[i] : NULL;
}

/* UTF-16 to UTF-8, n units or up to the terminating zero when n < 0. */
static void narrow(const wchar16 *w, int n, char *out, int size)
{
    int j = 0;
    for (int i = 0; w && (n < 0 ? w[i] != 0 : i < n) && j < size - 4; i++) {
        unsigned c = w[i];
        if (c < 0x80) out[j++] = (char)c;
        else if (c < 0x800) { out[j++] = (char)(0xC0 | c >> 6); out[j++] = (char)(0x80 | (c & 0x3F)); }
        else { out[j++] = (char)(0xE0 | c >> 12); out[j++] = (char)(0x80 | (c >> 6 & 0x3F)); out[j++] = (char)(0x80 | (c & 0x3F)); }
    }
    out[j] = 0;
}

static long addWindow(unsigned pid)
{
    if (windowCount == 64) return 0;
    windows[windowCount] = 0x10000 + windowCount * 4;
    owners[windowCount] = pid;
    return windows[windowCount++];
}

void *LoadLibrary(const wchar16 *path)
{
    char p[4096], line[4200];
    narrow(path, -1, p, sizeof p);
    snprintf(line, sizeof line, "LoadLibrary %s", p);
    record(line);
    return dlopen(p, RTLD_NOW);
}

void *GetProcAddress(void *lib, const char *name) { return dlsym(lib, name); }
int FreeLibrary(void *lib) { return dlclose(lib) == 0; }
int SetDllDirectory(const wchar16 *dir) { return 1; }

void *GetActiveWindow(void)
{
    for (int i = 0; i < windowCount; i++)
        if (owners[i] == (unsigned)getpid()) return (void *)windows[i];
    return (void *)addWindow((unsigned)getpid());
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

long SendMessage(void *hwnd, unsigned msg, void *wparam, void *lparam)
{
    char text[1024] = "", line[1200];
    unsigned owner;
    if (!GetWindowThreadProcessId(hwnd, &owner)) return 0;
    if (msg == 0x004A && lparam) {
        struct CopyData *cd = lparam;
        narrow(cd->lpData, cd->cbData / 2, text, sizeof text);
        snprintf(line, sizeof line, "SendMessage %ld WM_COPYDATA %ld %ld %s", (long)hwnd, (long)wparam, (long)cd->dwData, text);
    } else {
        snprintf(line, sizeof line, "SendMessage %ld %u %ld", (long)hwnd, msg, (long)wparam);
    }
    record(line);
    return 1;
}

/* The strings come as UTF-16 bytes, each ended by a zero unit. */
unsigned StartProcess(const wchar16 *path, const wchar16 *name, const wchar16 *args)
{
    char p[1024], n[256], a[1024], line[2400];
    unsigned pid = nextPid++;
    narrow(path, -1, p, sizeof p);
    narrow(name, -1, n, sizeof n);
    narrow(args, -1, a, sizeof a);
    snprintf(line, sizeof line, "StartProcess %u %s|%s|%s", pid, p, n, a);
    record(line);
    addWindow(pid);
    return pid;
}

void CloseProcess(unsigned pid, void *hwnd)
{
    char line[100];
    snprintf(line, sizeof line, "CloseProcess %u %ld", pid, (long)hwnd);
    record(line);
    for (int i = 0; i < windowCount; i++)
        if (owners[i] == pid) { windows[i] = windows[--windowCount]; owners[i--] = owners[windowCount]; }
}
