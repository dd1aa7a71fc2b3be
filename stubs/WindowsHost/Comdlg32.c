/* Stand-in for the Windows host's Comdlg32.dll: no dialog is shown. A path queued with
   HostStandIn_PickFile (UTF-16, zero-ended) is handed to the next open or save dialog as the user's
   choice (several files with HostStandIn_PickFiles); with none queued the dialog is cancelled (FALSE).
   The W forms answer in UTF-16, the A forms in UTF-8 (the 8-bit form that Mono marshals for
   CharSet.Ansi and, off Windows, CharSet.Auto). */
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

/* The queued path in UTF-8, into a buffer of nMaxFile bytes. */
static int pickUtf8(struct OpenFileName *ofn)
{
    unsigned char *out;
    int i = 0, n = 0;
    if (!hasPicked || !ofn || !ofn->lpstrFile || ofn->nMaxFile < 2) return 0;
    hasPicked = 0;
    out = (unsigned char *)ofn->lpstrFile;
    for (; picked[i]; i++)
    {
        unsigned int c = picked[i];
        if (c >= 0xD800 && c < 0xDC00 && picked[i + 1] >= 0xDC00 && picked[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (picked[++i] - 0xDC00);
        int len = c < 0x80 ? 1 : c < 0x800 ? 2 : c < 0x10000 ? 3 : 4;
        if (n + len > ofn->nMaxFile - 2) break;
        if (len == 1) out[n++] = c;
        else
        {
            out[n++] = (len == 2 ? 0xC0 : len == 3 ? 0xE0 : 0xF0) | (c >> (6 * (len - 1)));
            for (int k = len - 2; k >= 0; k--) out[n++] = 0x80 | ((c >> (6 * k)) & 0x3F);
        }
    }
    out[n] = out[n + 1] = 0;
    return 1;
}

int GetOpenFileNameW(struct OpenFileName *ofn)
{
    return pick(ofn);
}

int GetSaveFileNameW(struct OpenFileName *ofn)
{
    return pick(ofn);
}

int GetOpenFileNameA(struct OpenFileName *ofn)
{
    return pickUtf8(ofn);
}

int GetSaveFileNameA(struct OpenFileName *ofn)
{
    return pickUtf8(ofn);
}
