/* Stand-in for the native render SDK (RenderSdkToCSharp_u.dll) that RenderSdkApi (SylaTec/) loads from Plugins/
   and calls by name: it renders no slide object, as this machine has no such renderer. An async render
   writes a blank picture of the asked width and height at the output path (a PNG through libgdiplus, or an
   SVG with that viewBox), then, from a thread of its own, calls the callback with the result as RenderSdkApi's
   callers parse it: {"type", "filesource", "outpath", "guid", "result"}. Every text comes in as UTF-16 (the
   callers' Encoding.Unicode bytes, read up to a zero character); the task ids go back as UTF-16. */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef unsigned short wchar16;
typedef void (*RenderTaskCallback)(const char *result);

typedef struct
{
    unsigned int GdiplusVersion;
    void *DebugEventCallback;
    int SuppressBackgroundThread;
    int SuppressExternalCodecs;
} GdiplusStartupInput;

typedef struct
{
    unsigned int Data1;
    unsigned short Data2, Data3;
    unsigned char Data4[8];
} CLSID;

#define PixelFormat32bppARGB 0x26200A

extern int GdiplusStartup(unsigned long *token, const GdiplusStartupInput *input, void *output);
extern int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, unsigned char *scan0, void **bitmap);
extern int GdipSaveImageToFile(void *image, const wchar16 *filename, const CLSID *encoder, const void *params);
extern int GdipDisposeImage(void *image);

/* GDI+'s PNG encoder. */
static const CLSID PngEncoder = { 0x557CF406, 0x1A04, 0x11D3, { 0x9A, 0x73, 0x00, 0x00, 0xF8, 0x1E, 0xF3, 0x2E } };

typedef struct
{
    RenderTaskCallback callback;
    int png;
    int width, height;
    char guid[40];
    char type[64];
    wchar16 *outPath;
} RenderTask;

static wchar16 taskId[40];
static int taskCount;
static volatile int stopped;

static int wlen(const wchar16 *s)
{
    int n = 0;
    while (s && s[n]) n++;
    return n;
}

/* The UTF-16 text as UTF-8, in a buffer the caller frees. */
static char *utf8(const wchar16 *s)
{
    int n = wlen(s), i, o = 0;
    char *out = malloc(n * 3 + 1);
    for (i = 0; i < n; i++)
    {
        unsigned int c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) out[o++] = c;
        else if (c < 0x800) { out[o++] = 0xC0 | (c >> 6); out[o++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { out[o++] = 0xE0 | (c >> 12); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
        else { out[o++] = 0xF0 | (c >> 18); out[o++] = 0x80 | ((c >> 12) & 0x3F); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
    }
    out[o] = 0;
    return out;
}

/* A size given as text ("1920", "333.5"), in whole pixels, at least 1. */
static int pixels(const wchar16 *text)
{
    char *s = utf8(text);
    int n = (int)atof(s);
    free(s);
    return n > 0 ? n : 1;
}

/* The next task id, as UTF-16: the pointer stays good until the next call. */
static const wchar16 *newTask(char *guid)
{
    int i;
    snprintf(guid, 40, "render-task-%d-%d", (int)getpid(), ++taskCount);
    for (i = 0; guid[i]; i++) taskId[i] = guid[i];
    taskId[i] = 0;
    return taskId;
}

/* JSON text with its quotes and backslashes escaped. */
static void appendJson(char *out, size_t size, const char *text)
{
    size_t o = strlen(out);
    for (; *text && o + 2 < size; text++)
    {
        if (*text == '"' || *text == '\\') out[o++] = '\\';
        out[o++] = *text;
    }
    out[o] = 0;
}

static int writePng(const wchar16 *path, int width, int height)
{
    static unsigned long token;
    GdiplusStartupInput input = { 1, 0, 0, 0 };
    void *bitmap = 0;
    int status;
    if (!token && GdiplusStartup(&token, &input, 0) != 0)
        return 0;
    if (GdipCreateBitmapFromScan0(width, height, 0, PixelFormat32bppARGB, 0, &bitmap) != 0)
        return 0;
    status = GdipSaveImageToFile(bitmap, path, &PngEncoder, 0);
    GdipDisposeImage(bitmap);
    return status == 0;
}

static char *svgText(int width, int height)
{
    char *svg = malloc(256);
    snprintf(svg, 256, "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"%d\" height=\"%d\" viewBox=\"0 0 %d %d\"></svg>",
        width, height, width, height);
    return svg;
}

/* The render takes a moment, as the SDK's does: the caller has its task id in hand before the callback comes. */
static void *render(void *arg)
{
    RenderTask *task = arg;
    char *path = utf8(task->outPath), *svg = svgText(task->width, task->height);
    size_t size = strlen(path) * 2 + strlen(svg) * 2 + 256;
    char *result = malloc(size);
    int done = 0;
    FILE *file;
    usleep(100 * 1000);
    if (task->png)
        done = writePng(task->outPath, task->width, task->height);
    else if (path[0] && (file = fopen(path, "w")) != 0)
    {
        done = fputs(svg, file) >= 0;
        done = fclose(file) == 0 && done;
    }
    else if (!path[0])
        done = 1;
    sprintf(result, "{\"type\":\"%s\",\"filesource\":\"", task->type);
    if (!task->png) appendJson(result, size, svg);
    strcat(result, "\",\"outpath\":\"");
    appendJson(result, size, path);
    sprintf(result + strlen(result), "\",\"guid\":\"%s\",\"result\":%s}", task->guid, done ? "true" : "false");
    if (!stopped && task->callback)
        task->callback(result);
    free(result);
    free(svg);
    free(path);
    free(task->outPath);
    free(task);
    return 0;
}

/* Starts the render of a blank picture on a thread of its own and gives back its task id. */
static const wchar16 *startTask(int png, const wchar16 *outPath, RenderTaskCallback callback, int width, int height, const wchar16 *objectType)
{
    RenderTask *task = calloc(1, sizeof(RenderTask));
    pthread_t thread;
    char *type = utf8(objectType);
    int n = wlen(outPath);
    const wchar16 *id = newTask(task->guid);
    task->callback = callback;
    task->png = png;
    task->width = width;
    task->height = height;
    strncat(task->type, type, sizeof(task->type) - 1);
    task->outPath = calloc(n + 1, sizeof(wchar16));
    if (n) memcpy(task->outPath, outPath, n * sizeof(wchar16));
    free(type);
    stopped = 0;
    if (pthread_create(&thread, 0, render, task) == 0)
        pthread_detach(thread);
    return id;
}

int Init(const wchar16 *appPath)
{
    stopped = 0;
    return 1;
}

int SetLogDirectory(const wchar16 *path)
{
    return path != 0;
}

/* Nothing is rendered: the task only gets its id. */
const wchar16 *CreateRenderTaskSyncBySource(const wchar16 *source, const wchar16 *width, const wchar16 *height)
{
    char guid[40];
    return newTask(guid);
}

/* The SVG text of the blank picture comes back in the result's filesource; no file is written. */
const wchar16 *CreateRenderTaskASyncBySource(const wchar16 *source, RenderTaskCallback callback, const wchar16 *width, const wchar16 *height)
{
    static const wchar16 none[1] = { 0 };
    return startTask(0, none, callback, pixels(width), pixels(height), none);
}

const wchar16 *CreateRenderTaskASyncBySource_PNG(const wchar16 *source, const wchar16 *outPath, RenderTaskCallback callback,
    const wchar16 *width, const wchar16 *height, const wchar16 *zoomRate, const wchar16 *objectType)
{
    return startTask(1, outPath, callback, pixels(width), pixels(height), objectType);
}

const wchar16 *CreateRenderTaskASyncBySource_SVG(const wchar16 *source, const wchar16 *outPath, RenderTaskCallback callback,
    const wchar16 *width, const wchar16 *height, const wchar16 *objectType)
{
    return startTask(0, outPath, callback, pixels(width), pixels(height), objectType);
}

/* Renders still under way call back no more. */
int StopASyncTask(void)
{
    stopped = 1;
    return 1;
}

int UnInit(void)
{
    stopped = 1;
    return 1;
}
