/* Stand-in for the Windows host's kernel32.dll: only what the parts call. Libraries are loaded with
   dlopen from the UTF-16 path given; the search folder is not needed, as the paths given are full. */
#include <dlfcn.h>

typedef unsigned short wchar16;

void *LoadLibrary(const wchar16 *path)
{
    char p[4096];
    int j = 0;
    for (int i = 0; path[i] && j < 4095; i++) p[j++] = path[i] < 0x80 ? (char)path[i] : '?';
    p[j] = 0;
    return dlopen(p, RTLD_NOW);
}

void *GetProcAddress(void *lib, const char *name)
{
    return dlsym(lib, name);
}

int FreeLibrary(void *lib)
{
    return dlclose(lib) == 0;
}

int SetDllDirectory(const wchar16 *dir)
{
    return 1;
}
