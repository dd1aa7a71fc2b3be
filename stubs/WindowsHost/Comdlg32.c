/* Stand-in for the Windows host's Comdlg32.dll: no dialog is shown. A path queued with
   HostStandIn_PickFile (UTF-16, zero-ended) is handed to the next open or save dialog as the user's
   choice (several files with HostStandIn_PickFiles); with none queued the dialog is cancelled (FALSE). */
#include <string.h>

typedef unsigned short wchar16;

/* The start of OPENFILENAMEW, up to the file buffer and its size in characters. */
struct OpenFileName
{
    int lStructSize;
    void *hwndOwner;
    void *hInstance;
    const wchar16 *lpstrFilter;
    wchar16 *lpstrCustomFilter;
    int nMaxCustFilter;
    int nFilterIndex;
    wchar16 *lpstrFile;
    int nMaxFile;
};

static wchar16 picked[4096];
static int hasPicked;

void HostStandIn_PickFile(const wchar16 *path)
{
    int n = 0;
    while (path && path[n] && n < 4094) { picked[n] = path[n]; n++; }
    picked[n] = picked[n + 1] = 0;
    hasPicked = path != 0;
}

/* Several files for a multi-select dialog, as its buffer holds them: the folder, then each file name,
   each zero-ended, with an empty string at the end. */
void HostStandIn_PickFiles(const wchar16 *list)
{
    int n = 0;
    while (list && (list[n] || list[n + 1]) && n < 4094) { picked[n] = list[n]; n++; }
    picked[n] = picked[n + 1] = 0;
    hasPicked = list != 0;
}

static int pick(struct OpenFileName *ofn)
{
    int n = 0;
    if (!hasPicked || !ofn || !ofn->lpstrFile || ofn->nMaxFile < 2) return 0;
    hasPicked = 0;
    while ((picked[n] || picked[n + 1]) && n < ofn->nMaxFile - 2) { ofn->lpstrFile[n] = picked[n]; n++; }
    ofn->lpstrFile[n] = ofn->lpstrFile[n + 1] = 0;
    return 1;
}

int GetOpenFileName(struct OpenFileName *ofn)
{
    return pick(ofn);
}

int GetSaveFileName(struct OpenFileName *ofn)
{
    return pick(ofn);
}
