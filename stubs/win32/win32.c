/*
 * Stand-in for the Win32 libraries (kernel32, user32, dwmapi, shell32) that the program calls
 * through [DllImport]. Mono maps those DLL names to this library through the dllmap entries of
 * DORDANOR.exe.config (src/App.config). It does the real work where Linux can (named mutexes,
 * zeroing memory, the thread's last error) and otherwise answers as Windows does when the thing
 * asked for is absent.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <fcntl.h>
#include <unistd.h>
#include <sys/file.h>

#define ERROR_SUCCESS 0
#define ERROR_ALREADY_EXISTS 183
#define ERROR_INVALID_WINDOW_HANDLE 1400
#define DWM_E_COMPOSITIONDISABLED ((int32_t)0x80263001)

static __thread int32_t last_error;

int32_t GetLastError(void) { return last_error; }

void RtlZeroMemory(void *destination, size_t length) { memset(destination, 0, length); }

/* A named mutex is a locked file in the temporary folder; the lock lives as long as the
   process (the handle is never closed), as a Windows named mutex held by its owner does. */
intptr_t CreateMutexW(void *attributes, int32_t initialOwner, const uint16_t *name)
{
    char path[1024];
    int n = snprintf(path, sizeof path, "%s/win32-mutex-", getenv("TMPDIR") ? getenv("TMPDIR") : "/tmp");
    for (; name && *name && n < (int)sizeof path - 8; name++)
        n += snprintf(path + n, sizeof path - n, (*name < 128 && *name != '/' && *name != '\\') ? "%c" : "_%04x",
                      *name);
    int fd = open(path, O_RDWR | O_CREAT, 0666);
    if (fd < 0) {
        last_error = 5; /* ERROR_ACCESS_DENIED */
        return 0;
    }
    last_error = flock(fd, LOCK_EX | LOCK_NB) == 0 ? ERROR_SUCCESS : ERROR_ALREADY_EXISTS;
    return fd + 1;
}

/* user32: Mono's windows are not Win32 windows; the extended styles that the program sets are
   kept per handle so that they read back as set. */
#define MAX_WINDOWS 256
static struct { intptr_t hwnd; int32_t index; int32_t value; } window_longs[MAX_WINDOWS];
static int window_long_count;

int32_t GetWindowLong(intptr_t hwnd, int32_t index)
{
    for (int i = 0; i < window_long_count; i++)
        if (window_longs[i].hwnd == hwnd && window_longs[i].index == index)
            return window_longs[i].value;
    return 0;
}

int32_t SetWindowLong(intptr_t hwnd, int32_t index, int32_t value)
{
    for (int i = 0; i < window_long_count; i++)
        if (window_longs[i].hwnd == hwnd && window_longs[i].index == index) {
            int32_t old = window_longs[i].value;
            window_longs[i].value = value;
            return old;
        }
    if (window_long_count < MAX_WINDOWS) {
        window_longs[window_long_count].hwnd = hwnd;
        window_longs[window_long_count].index = index;
        window_longs[window_long_count++].value = value;
    }
    return 0;
}

int32_t SetLayeredWindowAttributes(intptr_t hwnd, uint32_t key, uint8_t alpha, uint32_t flags) { return 1; }

/* No native window receives WM_COPYDATA here: answered as for a window that does not exist. */
intptr_t SendMessage(intptr_t hwnd, int32_t msg, intptr_t wparam, void *lparam)
{
    last_error = ERROR_INVALID_WINDOW_HANDLE;
    return 0;
}

/* dwmapi: there is no desktop composition. */
int32_t DwmIsCompositionEnabled(int32_t *enabled)
{
    *enabled = 0;
    return 0;
}

int32_t DwmEnableComposition(uint32_t enable) { return 0; }

int32_t DwmExtendFrameIntoClientArea(intptr_t hwnd, void *margins) { return DWM_E_COMPOSITIONDISABLED; }

/* shell32: Linux files carry no Windows icon resources, so none is extracted. */
int32_t ExtractIconEx(const char *file, int32_t index, intptr_t *large, intptr_t *small, int32_t count) { return 0; }

/* httpapi: Linux has no HTTP namespaces to reserve; any process may listen on a free port, so a
   URL reservation is granted as soon as it is well formed. */
#define ERROR_INVALID_PARAMETER 87
#define HTTP_SERVICE_CONFIG_URLACL_INFO 2

uint32_t HttpInitialize(uint32_t version, uint32_t flags, void *reserved) { return ERROR_SUCCESS; }

uint32_t HttpSetServiceConfiguration(intptr_t service, int32_t configId, void *info, uint32_t length, void *overlapped)
{
    const uint16_t **set = info; /* { pUrlPrefix, pStringSecurityDescriptor } */
    if (configId != HTTP_SERVICE_CONFIG_URLACL_INFO || !set || length < 2 * sizeof(void *) || !set[0] || !set[1])
        return ERROR_INVALID_PARAMETER;
    return ERROR_SUCCESS;
}

uint32_t HttpTerminate(uint32_t flags, void *reserved) { return ERROR_SUCCESS; }
