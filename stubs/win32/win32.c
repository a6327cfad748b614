/*
 * Stand-in for the Win32 libraries (kernel32, user32, dwmapi, shell32) that the program calls
 * through [DllImport]. Mono maps those DLL names to this library through the dllmap entries of
 * DORDANOR.exe.config (src/App.config). It does the real work where Linux can (named mutexes,
 * zeroing memory, the thread's last error) and otherwise answers as Windows does when the thing
 * asked for is absent.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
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

/* The error mode only decides which error boxes Windows shows; it is kept and handed back. */
static uint32_t error_mode;

uint32_t SetErrorMode(uint32_t mode)
{
    uint32_t previous = error_mode;
    error_mode = mode;
    return previous;
}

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
    /* errno too: Mono hands errno to Marshal.GetLastWin32Error for a SetLastError import. */
    if (fd < 0) {
        errno = last_error = 5; /* ERROR_ACCESS_DENIED */
        return 0;
    }
    errno = last_error = flock(fd, LOCK_EX | LOCK_NB) == 0 ? ERROR_SUCCESS : ERROR_ALREADY_EXISTS;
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

/* Mono's windows are this process's windows: a message is handed to Mono's own SendMessage
   (System.Windows.Forms.XplatUI), which calls the window's WndProc and returns its result, as
   Windows does. Other processes' windows cannot be reached here: answered as for a window that
   does not exist. */
intptr_t SendMessage(intptr_t hwnd, int32_t msg, intptr_t wparam, void *lparam)
{
    void *(*image_loaded)(const char *) = dlsym(RTLD_DEFAULT, "mono_image_loaded");
    void *(*class_from_name)(void *, const char *, const char *) = dlsym(RTLD_DEFAULT, "mono_class_from_name");
    void *(*method_from_name)(void *, const char *, int) = dlsym(RTLD_DEFAULT, "mono_class_get_method_from_name");
    void *(*runtime_invoke)(void *, void *, void **, void **) = dlsym(RTLD_DEFAULT, "mono_runtime_invoke");
    void *(*object_unbox)(void *) = dlsym(RTLD_DEFAULT, "mono_object_unbox");
    void *forms = image_loaded ? image_loaded("System.Windows.Forms") : NULL;
    void *xplatui = forms ? class_from_name(forms, "System.Windows.Forms", "XplatUI") : NULL;
    void *send = xplatui ? method_from_name(xplatui, "SendMessage", 4) : NULL;
    if (send) {
        void *exception = NULL;
        void *args[] = { &hwnd, &msg, &wparam, &lparam };
        void *result = runtime_invoke(send, NULL, args, &exception);
        if (!exception && result)
            return *(intptr_t *)object_unbox(result);
    }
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

/* user32: an icon handle made by Mono is not a Win32 icon; it is left as it is and success is
   reported, as Windows reports for a valid handle. */
int32_t DestroyIcon(intptr_t icon) { return 1; }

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

/* winmm: the sound device. waveOut consumes each buffer at the real pace of its format and hands
   it back done; waveIn is a stand-in microphone that records the samples of the WAV file named by
   WAVEIN_FILE (in the format asked for), then silence. Without that file there is no capture
   device. The callbacks come from the device's own thread, as on Windows. */
#include <pthread.h>
#include <time.h>

#define MMSYSERR_BADDEVICEID 2
#define WAVERR_BADFORMAT 32
#define CALLBACK_FUNCTION 0x30000
#define WHDR_DONE 1
#define WHDR_PREPARED 2
#define WHDR_INQUEUE 16
#define WOM_DONE 0x3BD
#define WIM_DATA 0x3C0

#pragma pack(push, 1)
typedef struct { uint16_t tag, channels; uint32_t rate, byteRate; uint16_t blockAlign, bits, size; } WAVEFORMATEX;
#pragma pack(pop)

typedef struct wavehdr {
    char *data;
    uint32_t length, recorded;
    uintptr_t user;
    uint32_t flags, loops;
    struct wavehdr *next;
    uintptr_t reserved;
} WAVEHDR;

typedef void (*wave_callback)(intptr_t device, uint32_t message, uintptr_t instance, WAVEHDR *header, uintptr_t param);

typedef struct {
    int input, running, closing;
    uint32_t byteRate, message;
    wave_callback callback;
    uintptr_t instance;
    WAVEHDR *queue;
    char *samples; /* waveIn: the recorded file */
    size_t size, position;
    pthread_t thread;
    pthread_mutex_t lock;
    pthread_cond_t wake;
} WAVEDEVICE;

/* Hands back every queued buffer, in order, after the time it takes to play or record. */
static void *wave_run(void *arg)
{
    WAVEDEVICE *d = arg;
    pthread_mutex_lock(&d->lock);
    for (;;) {
        while (!d->closing && (!d->queue || !d->running))
            pthread_cond_wait(&d->wake, &d->lock);
        if (d->closing)
            break;
        WAVEHDR *h = d->queue;
        uint64_t ns = (uint64_t)h->length * 1000000000ull / d->byteRate;
        struct timespec until;
        clock_gettime(CLOCK_REALTIME, &until);
        until.tv_sec += ns / 1000000000ull + (until.tv_nsec + ns % 1000000000ull) / 1000000000ull;
        until.tv_nsec = (until.tv_nsec + ns % 1000000000ull) % 1000000000ull;
        while (!d->closing && d->queue == h && pthread_cond_timedwait(&d->wake, &d->lock, &until) == 0)
            ;
        if (d->closing)
            break;
        if (d->queue != h) /* handed back by a reset */
            continue;
        if (d->input) {
            size_t n = d->position < d->size ? d->size - d->position : 0;
            if (n > h->length)
                n = h->length;
            memcpy(h->data, d->samples + d->position, n);
            memset(h->data + n, 0, h->length - n);
            d->position += n;
            h->recorded = h->length;
        }
        d->queue = h->next;
        h->flags = (h->flags & ~WHDR_INQUEUE) | WHDR_DONE;
        pthread_mutex_unlock(&d->lock);
        d->callback((intptr_t)d, d->message, d->instance, h, 0);
        pthread_mutex_lock(&d->lock);
    }
    pthread_mutex_unlock(&d->lock);
    return NULL;
}

static WAVEDEVICE *wave_open(int input, const WAVEFORMATEX *format, uintptr_t callback, uintptr_t instance)
{
    WAVEDEVICE *d = calloc(1, sizeof *d);
    d->input = input;
    d->running = !input; /* waveIn records from waveInStart on */
    d->byteRate = format->byteRate ? format->byteRate : 1;
    d->message = input ? WIM_DATA : WOM_DONE;
    d->callback = (wave_callback)callback;
    d->instance = instance;
    pthread_mutex_init(&d->lock, NULL);
    pthread_cond_init(&d->wake, NULL);
    pthread_create(&d->thread, NULL, wave_run, d);
    return d;
}

static uint32_t wave_queue(WAVEDEVICE *d, WAVEHDR *h)
{
    pthread_mutex_lock(&d->lock);
    h->flags = (h->flags & ~WHDR_DONE) | WHDR_INQUEUE;
    h->next = NULL;
    WAVEHDR **tail = &d->queue;
    while (*tail)
        tail = &(*tail)->next;
    *tail = h;
    pthread_cond_signal(&d->wake);
    pthread_mutex_unlock(&d->lock);
    return 0;
}

/* Hands back at once every buffer still queued (recording nothing more). */
static uint32_t wave_reset(WAVEDEVICE *d)
{
    pthread_mutex_lock(&d->lock);
    WAVEHDR *h = d->queue;
    d->queue = NULL;
    if (d->input)
        d->running = 0;
    pthread_cond_signal(&d->wake);
    pthread_mutex_unlock(&d->lock);
    for (WAVEHDR *next; h; h = next) {
        next = h->next;
        h->flags = (h->flags & ~WHDR_INQUEUE) | WHDR_DONE;
        d->callback((intptr_t)d, d->message, d->instance, h, 0);
    }
    return 0;
}

static uint32_t wave_close(WAVEDEVICE *d)
{
    pthread_mutex_lock(&d->lock);
    d->closing = 1;
    pthread_cond_signal(&d->wake);
    pthread_mutex_unlock(&d->lock);
    if (!pthread_equal(pthread_self(), d->thread))
        pthread_join(d->thread, NULL);
    else
        pthread_detach(d->thread);
    free(d->samples);
    return 0;
}

static uint32_t wave_prepare(WAVEHDR *h, int prepared)
{
    h->flags = prepared ? h->flags | WHDR_PREPARED : h->flags & ~WHDR_PREPARED;
    return 0;
}

uint32_t waveOutOpen(intptr_t *device, uint32_t id, const WAVEFORMATEX *format, uintptr_t callback, uintptr_t instance, uint32_t flags)
{
    *device = (intptr_t)wave_open(0, format, callback, instance);
    return 0;
}
uint32_t waveOutPrepareHeader(intptr_t d, WAVEHDR *h, uint32_t size) { return wave_prepare(h, 1); }
uint32_t waveOutUnprepareHeader(intptr_t d, WAVEHDR *h, uint32_t size) { return wave_prepare(h, 0); }
uint32_t waveOutWrite(intptr_t d, WAVEHDR *h, uint32_t size) { return wave_queue((WAVEDEVICE *)d, h); }
uint32_t waveOutReset(intptr_t d) { return wave_reset((WAVEDEVICE *)d); }
uint32_t waveOutClose(intptr_t d) { return wave_close((WAVEDEVICE *)d); }

/* The microphone's file: a PCM WAV file in the format asked for. */
uint32_t waveInOpen(intptr_t *device, uint32_t id, const WAVEFORMATEX *format, uintptr_t callback, uintptr_t instance, uint32_t flags)
{
    const char *path = getenv("WAVEIN_FILE");
    FILE *f = path ? fopen(path, "rb") : NULL;
    if (!f)
        return MMSYSERR_BADDEVICEID;
    char id4[4];
    uint32_t size;
    WAVEFORMATEX fmt = { 0 };
    char *samples = NULL;
    fseek(f, 12, SEEK_SET);
    while (!samples && fread(id4, 1, 4, f) == 4 && fread(&size, 4, 1, f) == 1) {
        if (!memcmp(id4, "fmt ", 4) && fread(&fmt, 1, 16, f) == 16)
            fseek(f, size - 16 + (size & 1), SEEK_CUR);
        else if (!memcmp(id4, "data", 4)) {
            samples = malloc(size ? size : 1);
            size = fread(samples, 1, size, f);
        } else
            fseek(f, size + (size & 1), SEEK_CUR);
    }
    fclose(f);
    if (!samples)
        return MMSYSERR_BADDEVICEID;
    if (fmt.tag != 1 || fmt.channels != format->channels || fmt.rate != format->rate || fmt.bits != format->bits) {
        free(samples);
        return WAVERR_BADFORMAT;
    }
    WAVEDEVICE *d = wave_open(1, format, callback, instance);
    d->samples = samples;
    d->size = size;
    *device = (intptr_t)d;
    return 0;
}
uint32_t waveInPrepareHeader(intptr_t d, WAVEHDR *h, uint32_t size) { return wave_prepare(h, 1); }
uint32_t waveInUnprepareHeader(intptr_t d, WAVEHDR *h, uint32_t size) { return wave_prepare(h, 0); }
uint32_t waveInAddBuffer(intptr_t d, WAVEHDR *h, uint32_t size) { return wave_queue((WAVEDEVICE *)d, h); }
uint32_t waveInStart(intptr_t d)
{
    WAVEDEVICE *w = (WAVEDEVICE *)d;
    pthread_mutex_lock(&w->lock);
    w->running = 1;
    pthread_cond_signal(&w->wake);
    pthread_mutex_unlock(&w->lock);
    return 0;
}
uint32_t waveInReset(intptr_t d) { return wave_reset((WAVEDEVICE *)d); }
uint32_t waveInClose(intptr_t d) { return wave_close((WAVEDEVICE *)d); }
