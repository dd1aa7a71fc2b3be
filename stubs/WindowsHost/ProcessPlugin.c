/* Stand-in for ProcessPlugin.dll, the plug-in VoiceComponent/ loads from Plugins/ to start and close other programs.
   Nothing is started: each start gets a process id and a window in user32's table, and each call is kept
   there (HostStandIn_Record). The strings come as UTF-16, each ended by a zero unit. */
#include <stdio.h>

typedef unsigned short wchar16;

void HostStandIn_Keep(const char *line);
long HostStandIn_OpenWindow(unsigned pid);
void HostStandIn_CloseWindows(unsigned pid);

static unsigned nextPid = 4000;

static void narrow(const wchar16 *w, char *out, int size)
{
    int j = 0;
    for (int i = 0; w[i] && j < size - 1; i++) out[j++] = w[i] < 0x80 ? (char)w[i] : '?';
    out[j] = 0;
}

unsigned StartProcess(const wchar16 *path, const wchar16 *name, const wchar16 *args)
{
    char p[160], n[80], a[240], line[512];
    unsigned pid = nextPid++;
    narrow(path, p, sizeof p);
    narrow(name, n, sizeof n);
    narrow(args, a, sizeof a);
    snprintf(line, sizeof line, "StartProcess %u %s|%s|%s", pid, p, n, a);
    HostStandIn_Keep(line);
    HostStandIn_OpenWindow(pid);
    return pid;
}

void CloseProcess(unsigned pid, void *hwnd)
{
    char line[100];
    snprintf(line, sizeof line, "CloseProcess %u %ld", pid, (long)hwnd);
    HostStandIn_Keep(line);
    HostStandIn_CloseWindows(pid);
}
