/*
 * Stand-in for hwmonitor.dll, the hardware-monitor driver library of the controller's chassis,
 * built to libhwmonitor.so. It reports the machine described in the text file that the
 * environment variable HWMONITOR_MACHINE names (an empty machine without one), reading the file
 * again on every query, and calls a registered status callback when a watched reading changes in
 * the file. The file's format is in the README.
 */
#include <limits.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define NO_ERROR 0
#define INVALID_INDEX 0x1310004
#define DIFFERENT_DESCRIPTOR_VERSION 0x1310006
#define INVALID_PARAM 0x1310011
#define INVALID_HANDLER 0x1310012

enum { CHASSIS, CPU, GPU, SQX, VISION, KINDS };
#define MAX_DEVICES 16
#define MAX_PARAMS 18
#define MAX_LOCATIONS 32
#define MAX_WATCHES 256
#define LIBRARY_HANDLE ((void *)0x4857)

static const char *const names[KINDS][MAX_PARAMS] = {
    { "FAN_LEFT", "FAN_MIDDLE", "FAN_RIGHT", "TEMP_LEFT", "TEMP_MIDDLE", "TEMP_RIGHT", "TEMP_SBC",
      "VOLTAGE_3VSB", "VOLTAGE_AVCC", "VOLTAGE_BATTERY", "VOLTAGE_CORE_1", "VOLTAGE_CORE_2",
      "VOLTAGE_MINUS12", "VOLTAGE_MINUS5", "VOLTAGE_PLUS12", "VOLTAGE_PLUS3_3", "VOLTAGE_PLUS5",
      "VOLTAGE_VTT" },
    { "CPU_TEMPERATURE", "CPU_FAN_SPEED", "CPU_CORE_VOLTAGE" },
    { "GPU_TEMPERATURE", "GPU_FAN_SPEED", "GPU_CORE_VOLTAGE", "GPU_PCI_CARD_INDEX",
      "GPU_PCI_CARD_HANDLE", "GPU_CARD_MODEL" },
    { "SQX_BOARD_TEMPERATURE", "SQX_CORE_CPU_1_TEMPERATURE", "SQX_CORE_CPU_2_TEMPERATURE",
      "SQX_CORE_CPU_3_TEMPERATURE", "SQX_CORE_CPU_4_TEMPERATURE", "SQX_BOARD_MAX_TEMPERATURE",
      "SQX_BOARD_MIN_TEMPERATURE", "SQX_CORE_CPU_MAX_TEMPERATURE", "SQX_CORE_CPU_MIN_TEMPERATURE",
      "SQX_PCI_BUS" },
    { "VISION_TEMPERATURE", "VISION_PCI_BUS", "VISION_TYPE", "VISION_MAX_TEMPERATURE",
      "VISION_MIN_TEMPERATURE", "VISION_PCI_INFO" },
};
static const char *const kind_names[KINDS] = { "chassis", "cpu", "gpu", "sqx", "vision" };

typedef struct { float temperature; float voltage[6]; uint32_t rpsu_status; } psu_info;
typedef struct {
    uint16_t size; char plx_rom_revision[8]; uint8_t fan_connection, fan_type;
    uint16_t max_rpm, min_rpm; uint8_t default_pwm, min_pwm;
} eprom_info;
typedef struct { uint32_t size, number; int32_t platform; } chassis_descriptor;
typedef struct { uint32_t size, number; } device_descriptor;

typedef struct { int listed; int32_t value, min, max; } reading;
typedef struct {
    char name[256];
    reading readings[MAX_PARAMS];
    psu_info psu;
    eprom_info eprom;
} device;
typedef struct { int bus, device, chassis, slot, order; } location;
typedef struct {
    int platform, watchdog_status, gpus_per_card, gpu_card_type;
    uint32_t watchdog_timeout;
    int count[KINDS];
    device devices[KINDS][MAX_DEVICES];
    int locations;
    location location[MAX_LOCATIONS];
} machine;

typedef int32_t (*status_callback)(void *handle, int32_t param, int32_t value, void *user_data);
typedef struct { int kind, index, param; int32_t last; status_callback callback; } watch;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static watch watches[MAX_WATCHES];
static int watch_count, watcher_started, watchdog_set, watchdog_status;
static pthread_t watcher_thread;
static uint32_t watchdog_timeout;

static int parameter_index(int kind, const char *name)
{
    for (int i = 0; i < MAX_PARAMS && names[kind][i]; i++)
        if (strcmp(names[kind][i], name) == 0)
            return i;
    return -1;
}

/* Reads the machine file; a missing file is an empty machine. */
static void read_machine(machine *m)
{
    memset(m, 0, sizeof *m);
    const char *path = getenv("HWMONITOR_MACHINE");
    FILE *file = path ? fopen(path, "r") : NULL;
    if (!file)
        return;
    char line[512], word[64];
    device *current = NULL;
    int current_kind = 0;
    while (fgets(line, sizeof line, file)) {
        char *hash = strchr(line, '#');
        if (hash)
            *hash = 0;
        int used = 0;
        if (sscanf(line, " %63s %n", word, &used) != 1)
            continue;
        char *rest = line + used;
        rest[strcspn(rest, "\r\n")] = 0;
        int kind;
        for (kind = 0; kind < KINDS && strcmp(word, kind_names[kind]) != 0; kind++)
            ;
        if (kind < KINDS) {
            current_kind = kind;
            current = m->count[kind] < MAX_DEVICES ? &m->devices[kind][m->count[kind]++] : NULL;
            if (current)
                snprintf(current->name, sizeof current->name, "%s", rest);
        } else if (strcmp(word, "platform") == 0) {
            m->platform = (int)strtol(rest, NULL, 0);
        } else if (strcmp(word, "watchdog") == 0) {
            sscanf(rest, "%d %u", &m->watchdog_status, &m->watchdog_timeout);
        } else if (strcmp(word, "gpus-per-card") == 0) {
            m->gpus_per_card = (int)strtol(rest, NULL, 0);
        } else if (strcmp(word, "gpu-card-type") == 0) {
            m->gpu_card_type = (int)strtol(rest, NULL, 0);
        } else if (strcmp(word, "location") == 0 && m->locations < MAX_LOCATIONS) {
            location *l = &m->location[m->locations];
            if (sscanf(rest, "%i %i %i %i %i", &l->bus, &l->device, &l->chassis, &l->slot, &l->order) == 5)
                m->locations++;
        } else if (current && strcmp(word, "psu") == 0) {
            psu_info *p = &current->psu;
            sscanf(rest, "%f %f %f %f %f %f %u", &p->temperature, &p->voltage[1], &p->voltage[2],
                   &p->voltage[3], &p->voltage[4], &p->voltage[5], &p->rpsu_status);
        } else if (current && strcmp(word, "eprom") == 0) {
            eprom_info *e = &current->eprom;
            char revision[9] = "";
            unsigned connection = 0, type = 0, max = 0, min = 0, pwm = 0, min_pwm = 0;
            sscanf(rest, "%8s %i %i %i %i %i %i", revision, &connection, &type, &max, &min, &pwm, &min_pwm);
            memcpy(e->plx_rom_revision, revision, strlen(revision));
            e->fan_connection = connection; e->fan_type = type;
            e->max_rpm = max; e->min_rpm = min; e->default_pwm = pwm; e->min_pwm = min_pwm;
        } else if (current && parameter_index(current_kind, word) >= 0) {
            reading *r = &current->readings[parameter_index(current_kind, word)];
            char *end;
            r->listed = 1;
            r->value = (int32_t)strtol(rest, &end, 0);
            r->min = (int32_t)strtol(end, &end, 0);
            r->max = (int32_t)strtol(end, &end, 0);
        }
    }
    fclose(file);
}

static void *handle_of(int kind, int index) { return (void *)(intptr_t)(((kind + 1) << 16) | (index + 1)); }

/* Finds the device of a handle (chassis, CPU, GPU) or an index (SQX, vision) in a fresh read. */
static int find_device(machine *m, int kind, void *handle, int index, device **found)
{
    if (handle) {
        intptr_t value = (intptr_t)handle;
        if ((value >> 16) != kind + 1 || (value & 0xFFFF) == 0)
            return INVALID_HANDLER;
        index = (int)(value & 0xFFFF) - 1;
    }
    read_machine(m);
    if (index < 0 || index >= m->count[kind])
        return INVALID_INDEX;
    *found = &m->devices[kind][index];
    return NO_ERROR;
}

static int get_reading(int kind, void *handle, int index, int param, int what, int32_t *out)
{
    machine m;
    device *d;
    int error = find_device(&m, kind, handle, index, &d);
    if (error)
        return error;
    if (param < 0 || param >= MAX_PARAMS || !d->readings[param].listed)
        return INVALID_PARAM;
    reading *r = &d->readings[param];
    *out = what == 0 ? r->value : what == 1 ? r->min : r->max;
    return NO_ERROR;
}

static int is_supported(int kind, void *handle, int param, int32_t *supported)
{
    machine m;
    device *d;
    int error = find_device(&m, kind, handle, 0, &d);
    if (error)
        return error;
    if (param < 0 || param >= MAX_PARAMS || !names[kind][param])
        return INVALID_PARAM;
    *supported = d->readings[param].listed;
    return NO_ERROR;
}

static int get_count(int kind, uint32_t *count)
{
    machine m;
    read_machine(&m);
    *count = m.count[kind];
    return NO_ERROR;
}

static int open_device(int kind, uint32_t size, uint32_t expected, uint32_t number, void **handle)
{
    if (size != expected)
        return DIFFERENT_DESCRIPTOR_VERSION;
    machine m;
    read_machine(&m);
    if (number >= (uint32_t)m.count[kind])
        return INVALID_INDEX;
    *handle = handle_of(kind, (int)number);
    return NO_ERROR;
}

static int close_device(int kind, void *handle)
{
    intptr_t value = (intptr_t)handle;
    if ((value >> 16) != kind + 1 || (value & 0xFFFF) == 0)
        return INVALID_HANDLER;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < watch_count; i++)
        if (watches[i].kind == kind && handle_of(kind, watches[i].index) == handle)
            watches[i--] = watches[--watch_count];
    pthread_mutex_unlock(&lock);
    return NO_ERROR;
}

/* Reads the file every 200 ms and calls the callback of each watched reading that changed, until
   the library is freed. */
static void *watcher(void *unused)
{
    (void)unused;
    static machine m;
    for (;;) {
        usleep(200000);
        read_machine(&m);
        pthread_mutex_lock(&lock);
        if (!watcher_started) {
            pthread_mutex_unlock(&lock);
            return NULL;
        }
        for (int i = 0; i < watch_count; i++) {
            watch *w = &watches[i];
            if (w->index >= m.count[w->kind])
                continue;
            int32_t value = m.devices[w->kind][w->index].readings[w->param].value;
            if (value != w->last) {
                w->last = value;
                w->callback(handle_of(w->kind, w->index), w->param, value, NULL);
            }
        }
        pthread_mutex_unlock(&lock);
    }
    return NULL;
}

static int register_callbacks(int kind, void *handle, uint32_t count, const int32_t *params, void **callbacks)
{
    machine m;
    device *d;
    int error = find_device(&m, kind, handle, 0, &d);
    if (error)
        return error;
    for (uint32_t i = 0; i < count; i++)
        if (params[i] < 0 || params[i] >= MAX_PARAMS || !names[kind][params[i]])
            return INVALID_PARAM;
    pthread_mutex_lock(&lock);
    for (uint32_t i = 0; i < count && watch_count < MAX_WATCHES; i++) {
        watch w = { kind, (int)((intptr_t)handle & 0xFFFF) - 1, params[i],
                    d->readings[params[i]].value, (status_callback)callbacks[i] };
        watches[watch_count++] = w;
    }
    if (!watcher_started)
        watcher_started = pthread_create(&watcher_thread, NULL, watcher, NULL) == 0;
    pthread_mutex_unlock(&lock);
    return NO_ERROR;
}

static int get_name(int kind, uint32_t index, uint32_t size, char *value)
{
    machine m;
    device *d;
    int error = find_device(&m, kind, NULL, (int)index, &d);
    if (error)
        return error;
    if (size > 0)
        snprintf(value, size, "%s", d->name);
    return NO_ERROR;
}

/* Library */
int HWMLoad(void **library) { *library = LIBRARY_HANDLE; return NO_ERROR; }
/* Freeing the library ends the watcher and its callbacks: a thread that has called into a program
   may keep that program from exiting. */
int HWMFree(void *library)
{
    if (library != LIBRARY_HANDLE)
        return INVALID_HANDLER;
    pthread_mutex_lock(&lock);
    int started = watcher_started;
    watcher_started = watch_count = 0;
    pthread_mutex_unlock(&lock);
    if (started)
        pthread_join(watcher_thread, NULL);
    return NO_ERROR;
}
int HWMGetPlatformType(int32_t *platform) { machine m; read_machine(&m); *platform = m.platform; return NO_ERROR; }

int HWMGetLogicalDeviceLocation(uint8_t bus, uint8_t dev, uint8_t *chassis, uint8_t *slot, uint8_t *order)
{
    machine m;
    read_machine(&m);
    for (int i = 0; i < m.locations; i++) {
        location *l = &m.location[i];
        if (l->bus == bus && l->device == dev) {
            *chassis = l->chassis; *slot = l->slot; *order = l->order;
            return 1;
        }
    }
    return 0;
}

/* Chassis */
int HWMGetChassisCount(uint32_t *count) { return get_count(CHASSIS, count); }
int HWMOpenChassis(chassis_descriptor *d, void **handle) { return open_device(CHASSIS, d->size, sizeof *d, d->number, handle); }
int HWMCloseChassis(void *handle) { return close_device(CHASSIS, handle); }
int HWMIsChassisParameterSupported(void *h, int32_t p, int32_t *s) { return is_supported(CHASSIS, h, p, s); }
int HWMGetChassisParameter(void *h, int32_t p, int32_t *v) { return get_reading(CHASSIS, h, 0, p, 0, v); }
int HWMGetChassisParameterMinimum(void *h, int32_t p, int32_t *v) { return get_reading(CHASSIS, h, 0, p, 1, v); }
int HWMGetChassisParameterMaximum(void *h, int32_t p, int32_t *v) { return get_reading(CHASSIS, h, 0, p, 2, v); }
int HWMRegisterChassisStatusCB(void *h, uint32_t n, int32_t *p, void **c) { return register_callbacks(CHASSIS, h, n, p, c); }

int HWMGetChassisPSUInformation(void *handle, psu_info *psu)
{
    machine m;
    device *d;
    int error = find_device(&m, CHASSIS, handle, 0, &d);
    if (!error)
        *psu = d->psu;
    return error;
}

int HWMGetChassisEEPROMInformation(void *handle, eprom_info *eprom)
{
    machine m;
    device *d;
    if (eprom->size != sizeof *eprom)
        return DIFFERENT_DESCRIPTOR_VERSION;
    int error = find_device(&m, CHASSIS, handle, 0, &d);
    if (!error) {
        *eprom = d->eprom;
        eprom->size = sizeof *eprom;
    }
    return error;
}

/* CPU */
int HWMGetCPUCount(uint32_t *count) { return get_count(CPU, count); }
int HWMOpenCPU(device_descriptor *d, void **handle) { return open_device(CPU, d->size, sizeof *d, d->number, handle); }
int HWMCloseCPU(void *handle) { return close_device(CPU, handle); }
int HWMIsCPUParameterSupported(void *h, int32_t p, int32_t *s) { return is_supported(CPU, h, p, s); }
int HWMGetCPUParameter(void *h, int32_t p, int32_t *v) { return get_reading(CPU, h, 0, p, 0, v); }
int HWMGetCPUParameterMinimum(void *h, int32_t p, int32_t *v) { return get_reading(CPU, h, 0, p, 1, v); }
int HWMGetCPUParameterMaximum(void *h, int32_t p, int32_t *v) { return get_reading(CPU, h, 0, p, 2, v); }
int HWMRegisterCPUStatusCB(void *h, uint32_t n, int32_t *p, void **c) { return register_callbacks(CPU, h, n, p, c); }

/* GPU */
int HWMGetGPUCount(uint32_t *count) { return get_count(GPU, count); }
int HWMGetNumberGPUPerCard(uint32_t *n) { machine m; read_machine(&m); *n = m.gpus_per_card; return NO_ERROR; }
int HWMGetGPUCardType(int32_t *type) { machine m; read_machine(&m); *type = m.gpu_card_type; return NO_ERROR; }
int HWMOpenGPU(device_descriptor *d, void **handle) { return open_device(GPU, d->size, sizeof *d, d->number, handle); }
int HWMCloseGPU(void *handle) { return close_device(GPU, handle); }
int HWMIsGPUParameterSupported(void *h, int32_t p, int32_t *s) { return is_supported(GPU, h, p, s); }
int HWMGetGPUParameter(void *h, int32_t p, int32_t *v) { return get_reading(GPU, h, 0, p, 0, v); }
int HWMGetGPUParameterMinimum(void *h, int32_t p, int32_t *v) { return get_reading(GPU, h, 0, p, 1, v); }
int HWMGetGPUParameterMaximum(void *h, int32_t p, int32_t *v) { return get_reading(GPU, h, 0, p, 2, v); }
int HWMRegisterGPUStatusCB(void *h, uint32_t n, int32_t *p, void **c) { return register_callbacks(GPU, h, n, p, c); }

/* Vision and SQX boards */
int HWMGetVisionCount(uint32_t *count) { return get_count(VISION, count); }
int HWMGetVisionParameter(uint32_t i, int32_t p, int32_t *v) { return get_reading(VISION, NULL, (int)i, p, 0, v); }
int HWMGetVisionName(uint32_t i, uint32_t size, char *value) { return get_name(VISION, i, size, value); }
int HWMGetSQXCount(uint32_t *count) { return get_count(SQX, count); }
int HWMGetSQXParameter(uint32_t i, int32_t p, int32_t *v) { return get_reading(SQX, NULL, (int)i, p, 0, v); }
int HWMGetSQXName(uint32_t i, uint32_t size, char *value) { return get_name(SQX, i, size, value); }

/* Watchdog: the defaults come from the file, a status set here lasts while the library is loaded. */
int HWMGetWatchdogDefaults(int32_t *status, uint32_t *timeout)
{
    machine m;
    read_machine(&m);
    *status = m.watchdog_status != 0;
    *timeout = m.watchdog_timeout;
    return NO_ERROR;
}

int HWMGetWatchdogStatus(int32_t *status, uint32_t *timeout)
{
    if (!watchdog_set)
        return HWMGetWatchdogDefaults(status, timeout);
    *status = watchdog_status;
    *timeout = watchdog_timeout;
    return NO_ERROR;
}

int HWMSetWatchdogStatus(int32_t status, uint32_t timeout)
{
    watchdog_set = 1;
    watchdog_status = status != 0;
    watchdog_timeout = timeout;
    return NO_ERROR;
}
