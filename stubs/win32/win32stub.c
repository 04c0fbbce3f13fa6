/*
 * Stand-in for the Windows API (setupapi.dll, hid.dll, kernel32.dll, user32.dll) and for the
 * USB HID unit (vid_2140 pid_0502) that 001_AlphaHidDevice and 002_AlphaHidDll64 call through
 * DllImport. Mono maps those DLL names here through AlphaHidDevice.dll.config and
 * AlphaHidDll64.dll.config. Not the real API: it exports only the calls the libraries make at
 * run time and emulates the units.
 *
 * ALPHAHID_UNITS (default 1) is the number of units attached, read at each enumeration.
 * ALPHAHID_REPORTS, when set, is the number of reports a unit sends on one handle before it falls
 * silent: a read then waits until the handle is closed, as a read from a unit that sends nothing
 * does. Each unit
 * keeps an id, a delay, running or stopped, time or UV selected, and its elapsed time. ReadFile
 * waits about 50 ms and builds a 64-byte status report from that state, laid out as
 * ReceInfoExplain.Explain decodes it. WriteFile applies the commands AlphaDevice sends.
 */
#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>
#include <pthread.h>

#define MAX_UNITS 16
#define MAX_HANDLES 64
#define TICKS_PER_SECOND 10086
#define PATH_FORMAT "\\\\?\\hid#vid_2140&pid_0502#unit%d#{4d1e55b2-f16f-11cf-88cb-001111000030}"

typedef struct {
    int id;
    int delay;
    int running;
    int uv_selected;
    double elapsed;  /* seconds accumulated while running */
    double since;    /* clock when last started */
} Unit;

typedef struct {
    int used;
    int unit;
    int reports;     /* reports read on this handle */
} Handle;

static Unit units[MAX_UNITS];
static Handle handles[MAX_HANDLES];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static double now(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec + ts.tv_nsec / 1e9;
}

static int attached_units(void)
{
    const char *s = getenv("ALPHAHID_UNITS");
    int n = s ? atoi(s) : 1;
    return n < 0 ? 0 : (n > MAX_UNITS ? MAX_UNITS : n);
}

static double unit_time(Unit *u)
{
    return u->elapsed + (u->running ? now() - u->since : 0);
}

/* ---- setupapi.dll / hid.dll ---- */

void HidD_GetHidGuid(unsigned char *guid)
{
    static const unsigned char hid[16] = { 0xb2, 0x55, 0x1e, 0x4d, 0x6f, 0xf1, 0xcf, 0x11,
                                           0x88, 0xcb, 0x00, 0x11, 0x11, 0x00, 0x00, 0x30 };
    memcpy(guid, hid, 16);
}

/* The device information set is just the number of units attached when it was made. */
intptr_t SetupDiGetClassDevs(void *guid, const char *enumerator, int32_t parent, int32_t flags)
{
    return attached_units() + 1;
}

int32_t SetupDiEnumDeviceInterfaces(intptr_t set, int32_t info, void *guid, int32_t index, unsigned char *data)
{
    if (index < 0 || index >= set - 1)
        return 0;
    memcpy(data + 4, guid, 16);           /* InterfaceClassGuid */
    memcpy(data + 20, &index, 4);         /* Flags: kept for the detail call */
    return 1;
}

int32_t SetupDiGetDeviceInterfaceDetail(intptr_t set, unsigned char *data, unsigned char *detail,
                                        int32_t size, int32_t *required, void *info)
{
    char path[128];
    int32_t index;
    memcpy(&index, data + 20, 4);
    snprintf(path, sizeof path, PATH_FORMAT, index);
    int32_t need = 4 + (int32_t)strlen(path) + 1;
    int32_t header;
    if (required)
        *required = need;
    if (detail == NULL || size < need)
        return 0;
    /* cbSize must be the header size: the padded 8 in a 64-bit process, else 4 + one character. */
    memcpy(&header, detail, 4);
    if (header != (sizeof(void *) == 8 ? 8 : 5))
        return 0;
    strcpy((char *)detail + 4, path);     /* single-byte text after the 4-byte cbSize */
    return 1;
}

int32_t SetupDiDestroyDeviceInfoList(intptr_t set)
{
    return 1;
}

/* ---- kernel32.dll ---- */

intptr_t CreateFile(const char *name, uint32_t access, uint32_t share, void *security,
                    int32_t disposition, uint32_t flags, int32_t template_file)
{
    int unit;
    if (name == NULL || sscanf(name, "\\\\?\\hid#vid_2140&pid_0502#unit%d#", &unit) != 1 ||
        unit < 0 || unit >= attached_units())
        return -1;
    pthread_mutex_lock(&lock);
    for (int h = 0; h < MAX_HANDLES; h++) {
        if (!handles[h].used) {
            handles[h].used = 1;
            handles[h].unit = unit;
            handles[h].reports = 0;
            pthread_mutex_unlock(&lock);
            return h + 1;
        }
    }
    pthread_mutex_unlock(&lock);
    return -1;
}

static Unit *unit_of(intptr_t handle)
{
    if (handle < 1 || handle > MAX_HANDLES || !handles[handle - 1].used)
        return NULL;
    if (handles[handle - 1].unit >= attached_units())
        return NULL;                      /* unplugged */
    return &units[handles[handle - 1].unit];
}

int32_t CloseHandle(intptr_t handle)
{
    pthread_mutex_lock(&lock);
    int ok = handle >= 1 && handle <= MAX_HANDLES && handles[handle - 1].used;
    if (ok)
        handles[handle - 1].used = 0;
    pthread_mutex_unlock(&lock);
    return ok;
}

static unsigned char bcd(int v)
{
    return (unsigned char)(((v / 10) % 10) << 4 | (v % 10));
}

static void build_report(Unit *u, int unit, unsigned char *r)
{
    double t = unit_time(u);
    int seconds = (int)t;
    int adUV = 300 + unit * 10;
    int adBatt = 600;
    memset(r, 0, 64);
    r[1] = (unsigned char)((u->running ? 0 : 1) << 4 | (u->id & 0xf));
    /* Red digits: elapsed mm:ss, or the UV count with blank leading digits; green: id and delay. */
    if (u->uv_selected) {
        r[2] = 0xF0 | ((adUV / 100) % 10);
        r[3] = bcd(adUV % 100);
    } else {
        r[2] = bcd((seconds / 60) % 100);
        r[3] = bcd(seconds % 60);
    }
    r[4] = (unsigned char)(u->id << 4 | 0xF);
    r[5] = (unsigned char)(0xF0 | (u->delay & 0xf));
    r[6] = (unsigned char)(adUV >> 4);
    r[7] = (unsigned char)((adUV & 0xf) << 4 | (adBatt >> 8));
    r[8] = (unsigned char)(adBatt & 0xff);
    r[9] = (unsigned char)((u->uv_selected ? 1 : 0) | 0x02 | 0x20);
    if (u->running) {
        int ticks = (int)((t - seconds) * TICKS_PER_SECOND);
        r[10] = (unsigned char)(seconds / 60);
        r[11] = (unsigned char)(seconds % 60);
        r[12] = (unsigned char)(ticks & 0xff);
        r[13] = (unsigned char)(ticks >> 8);
        r[14] = 32;                       /* 32 samples, jump 0: 3 ticks apart */
        for (int i = 0; i < 32; i += 2) {
            int s[2];
            for (int k = 0; k < 2; k++) {
                double ts = t + (i + k) * 3.0 / TICKS_PER_SECOND;
                s[k] = 2048 + (int)(1000 * sin(2 * M_PI * 10 * ts));
            }
            unsigned char *p = r + 15 + i / 2 * 3;
            p[0] = (unsigned char)(s[0] >> 4);
            p[1] = (unsigned char)((s[0] & 0xf) << 4 | (s[1] >> 8));
            p[2] = (unsigned char)(s[1] & 0xff);
        }
    } else {
        r[10] = 0x03; r[11] = 0x12;       /* version 1.2.0.3 */
        r[12] = 0xFF; r[13] = 0x00;       /* timer */
        r[14] = TICKS_PER_SECOND & 0xff;
        r[15] = TICKS_PER_SECOND >> 8;
    }
}

int32_t ReadFile(intptr_t handle, unsigned char *buf, uint32_t len, uint32_t *read, void *overlapped)
{
    const char *limit = getenv("ALPHAHID_REPORTS");
    usleep(50000);
    pthread_mutex_lock(&lock);
    while (limit && unit_of(handle) && handles[handle - 1].reports >= atoi(limit)) {
        pthread_mutex_unlock(&lock);      /* silent: wait until the handle is closed */
        usleep(1000);
        pthread_mutex_lock(&lock);
    }
    Unit *u = unit_of(handle);
    if (u == NULL || len < 64) {
        pthread_mutex_unlock(&lock);
        if (read)
            *read = 0;
        return 0;
    }
    build_report(u, handles[handle - 1].unit, buf);
    handles[handle - 1].reports++;
    pthread_mutex_unlock(&lock);
    if (read)
        *read = 64;
    return 1;
}

int32_t WriteFile(intptr_t handle, const unsigned char *buf, uint32_t len, uint32_t *written, void *overlapped)
{
    pthread_mutex_lock(&lock);
    Unit *u = unit_of(handle);
    if (u == NULL || len < 5) {
        pthread_mutex_unlock(&lock);
        return 0;
    }
    switch (buf[1]) {
    case 0x53:                            /* 'S' 'i' delay id, as ASCII digits */
        if (buf[2] == 0x69) {
            u->delay = buf[3] - '0';
            u->id = buf[4] - '0';
        }
        break;
    case 0x42:                            /* reset the timer */
        u->elapsed = 0;
        u->since = now();
        break;
    case 0x43:                            /* start / stop */
        if (u->running)
            u->elapsed += now() - u->since;
        else
            u->since = now();
        u->running = !u->running;
        break;
    case 0x44:                            /* '0' time, '1' UV */
        u->uv_selected = buf[2] == '1';
        break;
    }
    pthread_mutex_unlock(&lock);
    if (written)
        *written = len;
    return 1;
}

/* ---- user32.dll ---- */

intptr_t RegisterDeviceNotification(intptr_t recipient, void *filter, uint32_t flags)
{
    return 0x4E4F;
}

int32_t UnregisterDeviceNotification(intptr_t handle)
{
    return handle != 0;
}
