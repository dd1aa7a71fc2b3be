/* Stand-in for the Windows host's UnityWnd library, the player's crash hook: RegisterCrashHandle keeps
   the callback and the dump folder it is handed;
   nothing crashes here, so the callback is called only when ThrowExceptionTest is asked to throw, as a
   crash would call it. */
#include <string.h>

typedef int (*CrashCallback)(void);

static CrashCallback crashCallback;
static char crashDirectory[4096];

int RegisterCrashHandle(CrashCallback func, const char *dumpDirectory)
{
    crashCallback = func;
    crashDirectory[0] = 0;
    if (dumpDirectory)
        strncat(crashDirectory, dumpDirectory, sizeof(crashDirectory) - 1);
    return 1;
}

void ThrowExceptionTest(void)
{
    if (crashCallback)
        crashCallback();
}
