/* Stand-in for the "Mobile" SDK (Mobile.dll) that pairs phones with the PC: nothing is sent to a phone. It keeps
   every call it is sent as a line that MobileStandIn_Record hands back, answers GetQRContent from the domain and
   port it was given, and MobileStandIn_Raise plays the phone by calling the callback registered for a type. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef unsigned short wchar16;
typedef int (*JsonCallback)(const char *json);
typedef int (*PacketCallback)(const char *session, const char *data, unsigned size);

static void *callbacks[4];
static char **records;
static int recordCount, recordSize;
static int lanPort;
static char qrHost[512];

static void record(const char *line)
{
    if (recordCount == recordSize)
        records = realloc(records, (recordSize = recordSize ? recordSize * 2 : 256) * sizeof *records);
    records[recordCount++] = strdup(line);
}

static void narrow(const wchar16 *w, char *out, int size)
{
    int j = 0;
    for (int i = 0; w && w[i] && j < size - 1; i++) out[j++] = w[i] < 0x80 ? (char)w[i] : '?';
    out[j] = 0;
}

const char *MobileStandIn_Record(int i) { return i >= 0 && i < recordCount ? records[i] : NULL; }

int MobileStandIn_Raise(int type, const char *json, const char *data)
{
    if (type < 0 || type > 3 || !callbacks[type]) return 0;
    if (type == 2) return ((PacketCallback)callbacks[2])(json, data, (unsigned)strlen(data));
    return ((JsonCallback)callbacks[type])(json);
}

int Init(const wchar16 *configPath, const wchar16 *logPath, const wchar16 *libraryPath)
{
    char a[1024], b[1024], c[1024], line[3100];
    narrow(configPath, a, sizeof a); narrow(logPath, b, sizeof b); narrow(libraryPath, c, sizeof c);
    snprintf(line, sizeof line, "Init %s|%s|%s", a, b, c);
    record(line);
    return 1;
}

int LazyInit(int port, const wchar16 *recvPath)
{
    char p[1024], line[1100];
    narrow(recvPath, p, sizeof p);
    lanPort = port;
    snprintf(line, sizeof line, "LazyInit %d %s", port, p);
    record(line);
    return 1;
}

int UnInit(void) { record("UnInit"); return 1; }

int SetParamByJson(const char *json, const char *uid)
{
    char line[4200];
    const char *h = strstr(json, "\"qr_prochost\":\"");
    if (h) sscanf(h + 15, "%511[^\"]", qrHost);
    snprintf(line, sizeof line, "SetParamByJson %s|%s", json, uid);
    record(line);
    return 0; /* the SDK's success: -1 is its failure */
}

int SendPacket(const char *session, const char *data, unsigned size)
{
    char line[4200];
    snprintf(line, sizeof line, "SendPacket %s|%.*s", session, (int)size, data);
    record(line);
    return 1;
}

int SendCmdOper(const char *json)
{
    char line[4200];
    snprintf(line, sizeof line, "SendCmdOper %s", json);
    record(line);
    return 1;
}

int SendThumbFile(const char *session, const wchar16 *path, int page, int hd)
{
    char p[1024], line[1400];
    narrow(path, p, sizeof p);
    snprintf(line, sizeof line, "SendThumbFile %s|%s|%d|%d", session, p, page, hd);
    record(line);
    return 1;
}

int PagePlayStateChanged(void *wnd, int play, const char *uid)
{
    char line[600];
    snprintf(line, sizeof line, "PagePlayStateChanged %ld|%d|%s", (long)wnd, play, uid);
    record(line);
    return 1;
}

int PageChanged(void *wnd, int page)
{
    char line[100];
    snprintf(line, sizeof line, "PageChanged %ld|%d", (long)wnd, page);
    record(line);
    return 1;
}

int SetCallbackFunc(int type, void *func)
{
    if (type < 0 || type > 3) return -1;
    callbacks[type] = func;
    return 1;
}

char *GetQRContent(void)
{
    char *text = malloc(600);
    snprintf(text, 600, "%s?port=%d", qrHost, lanPort);
    return text;
}

int ReleaseRes(int type, void *data) { free(data); return 1; }
