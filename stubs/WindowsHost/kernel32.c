/* Stand-in for the Windows host's kernel32.dll: only what the parts call. Libraries are loaded with
   dlopen from the UTF-16 path given; the search folder is not needed, as the paths given are full.
   A named mutex is a lock file in the temp folder, locked while its handle is open: naming a mutex that
   is held (by this or another process) gives ERROR_ALREADY_EXISTS (183) as the last error, which Mono
   reads from errno. A handle is the lock file's descriptor plus one. */
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/file.h>
#include <unistd.h>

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

void *CreateMutex(void *attributes, int initialOwner, const wchar16 *name)
{
    char path[4096], n[256];
    const char *dir = getenv("TMPDIR");
    int j = 0, fd;
    for (int i = 0; name && name[i] && j < 255; i++)
        n[j++] = (name[i] < 0x80 && name[i] != '/') ? (char)name[i] : '_';
    n[j] = 0;
    snprintf(path, sizeof path, "%s/%s.mutex", dir && *dir ? dir : "/tmp", n);
    fd = open(path, O_CREAT | O_RDWR, 0600);
    if (fd < 0)
        return 0;
    errno = flock(fd, LOCK_EX | LOCK_NB) == 0 ? 0 : 183;
    return (void *)(long)(fd + 1);
}

int ReleaseMutex(void *mutex)
{
    return flock((int)(long)mutex - 1, LOCK_UN) == 0;
}

int CloseHandle(void *handle)
{
    return close((int)(long)handle - 1) == 0;
}
