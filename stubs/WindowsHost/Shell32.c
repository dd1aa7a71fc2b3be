/* Stand-in for the Windows host's Shell32.dll: SHGetFileInfo hands back a blank icon of the asked
   size (32 px large, 16 px small), as an icon handle that System.Drawing under Mono (libgdiplus)
   takes: there is no shell to draw the file type's icon. SetCurrentProcessExplicitAppUserModelID
   accepts the id and answers S_OK. No folder dialog is shown: a folder queued with HostStandIn_PickFolder
   (UTF-16, zero-ended) is the next folder browser's choice; with none queued it is cancelled. */
#include <stdlib.h>
#include <string.h>

typedef struct
{
    void *hIcon;
    int iIcon;
    unsigned int dwAttributes;
    char *szDisplayName;
    char *szTypeName;
} SHFILEINFO;

typedef struct
{
    unsigned int GdiplusVersion;
    void *DebugEventCallback;
    int SuppressBackgroundThread;
    int SuppressExternalCodecs;
} GdiplusStartupInput;

#define SHGFI_SMALLICON 0x1
#define PixelFormat32bppARGB 0x26200A

extern int GdiplusStartup(unsigned long *token, const GdiplusStartupInput *input, void *output);
extern int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, unsigned char *scan0, void **bitmap);
extern int GdipCreateHICONFromBitmap(void *bitmap, void **hicon);
extern int GdipDisposeImage(void *image);

int SHGetFileInfo(const char *pszPath, unsigned int dwFileAttributes, SHFILEINFO *psfi, unsigned int cbFileInfo, unsigned int uFlags)
{
    static unsigned long token;
    GdiplusStartupInput input = { 1, 0, 0, 0 };
    void *bitmap = 0;
    int side = (uFlags & SHGFI_SMALLICON) ? 16 : 32;

    psfi->hIcon = 0;
    psfi->iIcon = 0;
    psfi->dwAttributes = 0;
    psfi->szDisplayName = 0;
    psfi->szTypeName = 0;
    if (!token && GdiplusStartup(&token, &input, 0) != 0)
        return 0;
    if (GdipCreateBitmapFromScan0(side, side, 0, PixelFormat32bppARGB, 0, &bitmap) != 0)
        return 0;
    GdipCreateHICONFromBitmap(bitmap, &psfi->hIcon);
    GdipDisposeImage(bitmap);
    return psfi->hIcon != 0;
}

/* The taskbar groups nothing here; the id is taken and S_OK returned. */
long SetCurrentProcessExplicitAppUserModelID(const unsigned short *appId)
{
    return 0;
}

static unsigned short pickedFolder[4096];
static int hasPickedFolder;

void HostStandIn_PickFolder(const unsigned short *path)
{
    int n = 0;
    while (path && path[n] && n < 4095) { pickedFolder[n] = path[n]; n++; }
    pickedFolder[n] = 0;
    hasPickedFolder = path != 0;
}

/* The item list handed back is the queued folder's path, allocated for the caller to free. */
void *SHBrowseForFolder(void *browseInfo)
{
    unsigned short *idList;
    if (!hasPickedFolder)
        return 0;
    hasPickedFolder = 0;
    idList = malloc(sizeof(pickedFolder));
    if (idList)
        memcpy(idList, pickedFolder, sizeof(pickedFolder));
    return idList;
}

int SHGetPathFromIDList(const void *idList, unsigned short *path)
{
    const unsigned short *folder = idList;
    int n = 0;
    if (!path)
        return 0;
    while (folder && folder[n] && n < 4095) { path[n] = folder[n]; n++; }
    path[n] = 0;
    return folder != 0 && n > 0;
}
