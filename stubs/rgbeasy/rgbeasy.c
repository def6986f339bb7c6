/*
 * Stand-in for rgbeasy.dll, the capture card's driver library, built to librgbeasy.so. It reports
 * the card described in the text file that the environment variable RGBEASY_CARD names (no
 * inputs without one), reading it again on every query: the card type, each input with its
 * supported signal kinds, its current signal and its EDID, and each setting's range and default.
 * Each open input keeps its own settings, checked against their ranges. A started capture makes
 * frames of the output size and pixel format, whose pixels change from frame to frame, on a
 * thread of its own at the signal's rate; the file's format is in the README.
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

#define OK 0
#define INVALID_INPUT 0x1000A
#define INVALID_HRGBCAPTURE 0x10005
#define INVALID_POINTER 0x10006
#define INVALID_SIZE 0x10007
#define INVALID_PIXEL_FORMAT 0x10017
#define SIGNAL_NOT_DETECTED 0x1001C
#define BUFFER_TOO_SMALL 0x10023
#define MODE_NOT_FOUND 0x10031
#define INVALID_AOI 0x1003D
#define FILE_NOT_FOUND 0x1004D
#define INVALID_GAIN 0x1004E
#define NOT_INITIALISED 0x10064
#define INVALID_HANDLE 0x10065
#define OUT_OF_RANGE 0x1160001

/* The settings with a minimum, maximum and default, in the order of the file's keywords. */
enum { HOR_POSITION, HOR_SCALE, VER_POSITION, CAPTURE_WIDTH, CAPTURE_HEIGHT, BRIGHTNESS, CONTRAST,
       BLACK_LEVEL, PHASE, FRAME_DROPPING, SATURATION, HUE, EQUALISATION, BALANCE_BRIGHTNESS,
       BALANCE_CONTRAST, SETTINGS };
static const char *const setting_names[SETTINGS] = {
    "hor-position", "hor-scale", "ver-position", "capture-width", "capture-height", "brightness",
    "contrast", "black-level", "phase", "frame-dropping", "saturation", "hue", "equalisation",
    "colour-balance-brightness", "colour-balance-contrast" };
static const int setting_errors[SETTINGS] = {
    OUT_OF_RANGE, 0x10020, OUT_OF_RANGE, INVALID_SIZE, INVALID_SIZE, 0x10013, 0x10014, 0x10015,
    0x10011, OUT_OF_RANGE, 0x10053, 0x10054, 0x10060, INVALID_GAIN, INVALID_GAIN };

/* Signal kinds, numbered as SDK.Shared.Rgb.SignalType. */
static const char *const signal_names[] = { "NoSignal", "StandardRgb", "SingleLinkDvi", "DualLinkDvi",
    "DigitalDualLink", "RgbPlus40", "NonAgimaDvi", "Application_Specific" };
enum { NO_SIGNAL, STANDARD_RGB, SINGLE_LINK_DVI, DUAL_LINK_DVI, DIGITAL_DUAL_LINK, RGB_PLUS_40,
       NON_AGIMA_DVI, APPLICATION_SPECIFIC, SIGNAL_KINDS };

/* Per-input capabilities, queried by RGBInputIs<...>Supported. */
static const char *const capability_names[] = { "vga", "dvi", "component", "composite", "svideo",
    "sdi", "dual-link-dvi", "displayport", "equalisation", "link-rate", "rotation" };
enum { VGA, DVI, COMPONENT, COMPOSITE, SVIDEO, SDI, DUAL_DVI, DISPLAYPORT, EQUALISATION_CAP,
       LINK_RATE_CAP, ROTATION_CAP, CAPABILITIES };

typedef struct { int min, max, def; } range;
typedef struct { int kind; unsigned width, height, refresh_mhz; } signal_info;
typedef struct {
    int capabilities[CAPABILITIES];
    signal_info signal;
    unsigned char edid[512];
    unsigned edid_size;
} input_info;
typedef struct {
    int card, yuv, deinterlace, direct_dma, edid;
    range settings[SETTINGS];
    int inputs;
    input_info input[16];
} card_info;

typedef struct { uint32_t size; int32_t width, height; uint16_t planes, bit_count;
                 uint32_t compression, size_image; int32_t x_ppm, y_ppm; uint32_t clr_used, clr_important; } bitmap_header;
typedef struct { bitmap_header header; uint32_t masks[3]; } bitmap_info;
typedef struct { int32_t size; void *header; void *bits; int32_t flags; uint64_t time_stamp; void *window; } frame_data;
typedef struct { uint32_t size; int32_t state; uint32_t refresh, line_rate, total_lines; int32_t interlaced, dvi, signal_type; } mode_info;
typedef struct { uint32_t refresh, line_rate, total_lines; int32_t interlaced, dvi, signal_type; } mode_changed_info;
typedef struct { int32_t changed, value; } changed_value;

typedef struct capture {
    struct capture *next;
    unsigned input;
    int values[SETTINGS][3];        /* balance settings: red, green, blue; others use [0] */
    int pixel_format, rotation, deinterlace, video_standard, colour_domain, link_rate;
    int dma_direct, down_scaling, cropping_enabled, crop[4], show_messages, use_output_buffers;
    unsigned delay, output_width, output_height;
    void *window;
    signal_info signal;             /* the signal last seen */
    void *frame_fn, *frame_data, *mode_fn, *mode_data, *no_signal_fn, *no_signal_data;
    void *draw_no_signal_fn, *draw_no_signal_data, *invalid_fn, *invalid_data;
    void *draw_invalid_fn, *draw_invalid_data, *error_fn, *error_data, *value_fn, *value_data;
    bitmap_info *chained_info;
    void *chained_bits;
    bitmap_info frame_info;
    unsigned char *frame;           /* the last frame, laid out as frame_info says */
    int capturing, paused, stop;
    pthread_t thread;
    pthread_mutex_t lock;
} capture;

typedef struct { unsigned input, width, height, refresh_mhz; int is_private; } stored_mode;

static pthread_mutex_t captures_lock = PTHREAD_MUTEX_INITIALIZER;
static capture *captures;
static int loaded;
static stored_mode mode_store[64];
static int stored_modes;
static uint32_t no_signal_background, invalid_signal_background;
static uint16_t no_signal_text[256], invalid_signal_text[256];

static int index_of(const char *const *names, int count, const char *name)
{
    for (int i = 0; i < count; i++)
        if (strcmp(names[i], name) == 0)
            return i;
    return -1;
}

/* Reads the card file; a missing file is a card without inputs. */
static void read_card(card_info *c)
{
    memset(c, 0, sizeof *c);
    const char *path = getenv("RGBEASY_CARD");
    FILE *file = path ? fopen(path, "r") : NULL;
    if (!file)
        return;
    char line[4096], word[64];
    input_info *in = NULL;
    while (fgets(line, sizeof line, file)) {
        char *hash = strchr(line, '#');
        if (hash)
            *hash = 0;
        int used = 0, n = 0, setting;
        if (sscanf(line, " %63s %n", word, &used) != 1)
            continue;
        char *rest = line + used;
        if (strcmp(word, "card") == 0) {
            sscanf(rest, "%d%n", &c->card, &n);
            for (rest += n; sscanf(rest, " %63s%n", word, &n) == 1; rest += n) {
                c->yuv |= strcmp(word, "yuv") == 0;
                c->deinterlace |= strcmp(word, "deinterlace") == 0;
                c->direct_dma |= strcmp(word, "direct-dma") == 0;
                c->edid |= strcmp(word, "edid") == 0;
            }
        } else if (strcmp(word, "input") == 0 && c->inputs < 16) {
            in = &c->input[c->inputs++];
            for (; sscanf(rest, " %63s%n", word, &n) == 1; rest += n) {
                int capability = index_of(capability_names, CAPABILITIES, word);
                if (capability >= 0)
                    in->capabilities[capability] = 1;
            }
        } else if (in && strcmp(word, "signal") == 0) {
            double refresh = 0;
            if (sscanf(rest, "%63s %u %u %lf", word, &in->signal.width, &in->signal.height, &refresh) >= 1)
                in->signal.kind = index_of(signal_names, SIGNAL_KINDS, word) > 0 ? index_of(signal_names, SIGNAL_KINDS, word) : NO_SIGNAL;
            in->signal.refresh_mhz = (unsigned)(refresh * 1000 + 0.5);
            if (in->signal.kind == NO_SIGNAL)
                memset(&in->signal, 0, sizeof in->signal);
        } else if (in && strcmp(word, "edid") == 0) {
            unsigned byte;
            for (; in->edid_size < sizeof in->edid && sscanf(rest, " %2x%n", &byte, &n) == 1; rest += n)
                in->edid[in->edid_size++] = (unsigned char)byte;
        } else if ((setting = index_of(setting_names, SETTINGS, word)) >= 0) {
            range *r = &c->settings[setting];
            sscanf(rest, "%d %d %d", &r->min, &r->max, &r->def);
        }
    }
    fclose(file);
}

static capture *find_capture(void *handle)
{
    pthread_mutex_lock(&captures_lock);
    capture *c = captures;
    while (c && c != handle)
        c = c->next;
    pthread_mutex_unlock(&captures_lock);
    return c;
}

#define CAPTURE(handle) capture *cap = find_capture(handle); if (!cap) return INVALID_HRGBCAPTURE

static int bits_per_pixel(int format) { return format == 1 || format == 2 ? 16 : 32; }

/* The value of a setting that the capture holds, as the file's range gives it on open. */
static void reset_settings(capture *cap, const card_info *card)
{
    for (int s = 0; s < SETTINGS; s++)
        cap->values[s][0] = cap->values[s][1] = cap->values[s][2] = card->settings[s].def;
    if (cap->signal.kind != NO_SIGNAL) {
        cap->values[CAPTURE_WIDTH][0] = cap->signal.width;
        cap->values[CAPTURE_HEIGHT][0] = cap->signal.height;
    }
    cap->output_width = cap->values[CAPTURE_WIDTH][0];
    cap->output_height = cap->values[CAPTURE_HEIGHT][0];
    cap->crop[0] = cap->crop[1] = 0;
    cap->crop[2] = cap->values[CAPTURE_WIDTH][0];
    cap->crop[3] = cap->values[CAPTURE_HEIGHT][0];
}

static int check(const card_info *card, int setting, int value)
{
    const range *r = &card->settings[setting];
    return value < r->min || value > r->max ? setting_errors[setting] : OK;
}

/* Getters and setters of one setting: minimum, maximum, default, current and set. */
static int get_setting(void *handle, int setting, int which, int *value)
{
    CAPTURE(handle);
    card_info card;
    read_card(&card);
    const range *r = &card.settings[setting];
    *value = which == 0 ? r->min : which == 1 ? r->max : which == 2 ? r->def : cap->values[setting][0];
    return OK;
}

static int set_setting(void *handle, int setting, int value, int test_only)
{
    CAPTURE(handle);
    card_info card;
    read_card(&card);
    int error = check(&card, setting, value);
    if (!error && !test_only) {
        pthread_mutex_lock(&cap->lock);
        cap->values[setting][0] = value;
        pthread_mutex_unlock(&cap->lock);
    }
    return error;
}

#define SETTING(name, type, setting) \
    int RGBGet##name##Minimum(void *h, type *v) { return get_setting(h, setting, 0, (int *)v); } \
    int RGBGet##name##Maximum(void *h, type *v) { return get_setting(h, setting, 1, (int *)v); } \
    int RGBGet##name##Default(void *h, type *v) { return get_setting(h, setting, 2, (int *)v); } \
    int RGBGet##name(void *h, type *v) { return get_setting(h, setting, 3, (int *)v); } \
    int RGBSet##name(void *h, type v) { return set_setting(h, setting, (int)v, 0); }

SETTING(HorPosition, int, HOR_POSITION)
SETTING(HorScale, unsigned, HOR_SCALE)
SETTING(VerPosition, int, VER_POSITION)
SETTING(CaptureWidth, unsigned, CAPTURE_WIDTH)
SETTING(CaptureHeight, unsigned, CAPTURE_HEIGHT)
SETTING(Brightness, int, BRIGHTNESS)
SETTING(Contrast, int, CONTRAST)
SETTING(BlackLevel, int, BLACK_LEVEL)
SETTING(Phase, int, PHASE)
SETTING(FrameDropping, unsigned, FRAME_DROPPING)
SETTING(Saturation, int, SATURATION)
SETTING(Hue, int, HUE)
SETTING(Equalisation, unsigned, EQUALISATION)
int RGBTestCaptureWidth(void *h, unsigned v) { return set_setting(h, CAPTURE_WIDTH, (int)v, 1); }

/* Colour balance: three brightnesses, then three contrasts. */
static int get_balance(void *handle, int which, int *v)
{
    CAPTURE(handle);
    card_info card;
    read_card(&card);
    for (int i = 0; i < 6; i++) {
        const range *r = &card.settings[i < 3 ? BALANCE_BRIGHTNESS : BALANCE_CONTRAST];
        v[i] = which == 0 ? r->min : which == 1 ? r->max : which == 2 ? r->def
             : cap->values[i < 3 ? BALANCE_BRIGHTNESS : BALANCE_CONTRAST][i % 3];
    }
    return OK;
}
#define BALANCE(name, which) \
    int RGBGetColourBalance##name(void *h, int *br, int *bg, int *bb, int *cr, int *cg, int *cb) \
    { int v[6]; int e = get_balance(h, which, v); \
      if (!e) { *br = v[0]; *bg = v[1]; *bb = v[2]; *cr = v[3]; *cg = v[4]; *cb = v[5]; } return e; }
BALANCE(Minimum, 0)
BALANCE(Maximum, 1)
BALANCE(Default, 2)
BALANCE(, 3)

int RGBSetColourBalance(void *handle, int br, int bg, int bb, int cr, int cg, int cb)
{
    CAPTURE(handle);
    card_info card;
    read_card(&card);
    int v[6] = { br, bg, bb, cr, cg, cb };
    for (int i = 0; i < 6; i++)
        if (check(&card, i < 3 ? BALANCE_BRIGHTNESS : BALANCE_CONTRAST, v[i]))
            return INVALID_GAIN;
    for (int i = 0; i < 6; i++)
        cap->values[i < 3 ? BALANCE_BRIGHTNESS : BALANCE_CONTRAST][i % 3] = v[i];
    return OK;
}

/* Cropping: top, left, width, height, within the largest capture area. */
static int get_cropping(void *handle, int which, int *top, int *left, int *width, int *height)
{
    CAPTURE(handle);
    card_info card;
    read_card(&card);
    int maximum[4] = { card.settings[CAPTURE_HEIGHT].max - 1, card.settings[CAPTURE_WIDTH].max - 1,
                       card.settings[CAPTURE_WIDTH].max, card.settings[CAPTURE_HEIGHT].max };
    int minimum[4] = { 0, 0, 1, 1 };
    int fallback[4] = { 0, 0, cap->values[CAPTURE_WIDTH][0], cap->values[CAPTURE_HEIGHT][0] };
    int overscan[4] = { 0, 0, 0, 0 };
    int *v = which == 0 ? minimum : which == 1 ? maximum : which == 2 ? fallback : which == 3 ? cap->crop : overscan;
    *top = v[0]; *left = v[1]; *width = v[2]; *height = v[3];
    return OK;
}
int RGBGetCroppingMinimum(void *h, int *t, int *l, int *w, int *ht) { return get_cropping(h, 0, t, l, w, ht); }
int RGBGetCroppingMaximum(void *h, int *t, int *l, int *w, int *ht) { return get_cropping(h, 1, t, l, w, ht); }
int RGBGetCroppingDefault(void *h, int *t, int *l, int *w, int *ht) { return get_cropping(h, 2, t, l, w, ht); }
int RGBGetCropping(void *h, int *t, int *l, int *w, int *ht) { return get_cropping(h, 3, t, l, w, ht); }
int RGBGetCroppingOverscan(void *h, int *t, int *l, int *w, int *ht) { return get_cropping(h, 4, t, l, w, ht); }

static int test_cropping(void *handle, int top, int left, int width, int height, int set)
{
    CAPTURE(handle);
    card_info card;
    read_card(&card);
    if (top < 0 || left < 0 || width < 1 || height < 1 ||
        left + width > card.settings[CAPTURE_WIDTH].max || top + height > card.settings[CAPTURE_HEIGHT].max)
        return INVALID_AOI;
    if (set) {
        cap->crop[0] = top; cap->crop[1] = left; cap->crop[2] = width; cap->crop[3] = height;
    }
    return OK;
}
int RGBTestCropping(void *h, int t, int l, int w, int ht) { return test_cropping(h, t, l, w, ht, 0); }
int RGBSetCropping(void *h, int t, int l, int w, int ht) { return test_cropping(h, t, l, w, ht, 1); }
int RGBIsCroppingEnabled(void *handle, unsigned *enabled) { CAPTURE(handle); *enabled = cap->cropping_enabled; return OK; }
int RGBEnableCropping(void *handle, int enable) { CAPTURE(handle); cap->cropping_enabled = enable != 0; return OK; }

/* Library and inputs */
int RGBLoad(void **library) { loaded = 1; *library = (void *)&loaded; return OK; }

int RGBFree(void *library)
{
    if (library != &loaded)
        return INVALID_HANDLE;
    loaded = 0;
    return OK;
}

int RGBGetCaptureCard(int *card) { card_info c; read_card(&c); *card = c.card; return OK; }
int RGBGetNumberOfInputs(unsigned *count) { card_info c; read_card(&c); *count = c.inputs; return OK; }

int RGBGetInputInfo(unsigned input, uint32_t *info)
{
    card_info c;
    read_card(&c);
    if (input >= (unsigned)c.inputs)
        return INVALID_INPUT;
    return *info == sizeof(uint32_t) ? OK : INVALID_SIZE;
}

static int input_query(unsigned input, int capability, int *value)
{
    card_info c;
    read_card(&c);
    if (input >= (unsigned)c.inputs)
        return INVALID_INPUT;
    *value = c.input[input].capabilities[capability];
    return OK;
}
int RGBInputIsVGASupported(unsigned i, int *v) { return input_query(i, VGA, v); }
int RGBInputIsDVISupported(unsigned i, int *v) { return input_query(i, DVI, v); }
int RGBInputIsComponentSupported(unsigned i, int *v) { return input_query(i, COMPONENT, v); }
int RGBInputIsCompositeSupported(unsigned i, int *v) { return input_query(i, COMPOSITE, v); }
int RGBInputIsSVideoSupported(unsigned i, int *v) { return input_query(i, SVIDEO, v); }
int RGBInputIsSDISupported(unsigned i, int *v) { return input_query(i, SDI, v); }
int RGBInputIsDualLinkDVISupported(unsigned i, int *v) { return input_query(i, DUAL_DVI, v); }
int RGBInputIsDisplayPortSupported(unsigned i, int *v) { return input_query(i, DISPLAYPORT, v); }
int RGBInputIsEqualisationSupported(unsigned i, int *v) { return input_query(i, EQUALISATION_CAP, v); }
int RGBInputIsLinkRateSupported(unsigned i, int *v) { return input_query(i, LINK_RATE_CAP, v); }

int RGBGetInputSignalType(int input, int *kind, unsigned *width, unsigned *height, unsigned *refresh)
{
    card_info c;
    read_card(&c);
    if (input < 0 || input >= c.inputs)
        return INVALID_INPUT;
    signal_info *s = &c.input[input].signal;
    *kind = s->kind; *width = s->width; *height = s->height; *refresh = s->refresh_mhz;
    return OK;
}

int RGBIsYUVSupported(int *v) { card_info c; read_card(&c); *v = c.yuv; return OK; }
int RGBIsDeinterlaceSupported(int *v) { card_info c; read_card(&c); *v = c.deinterlace; return OK; }
int RGBIsDirectDMASupported(int *v) { card_info c; read_card(&c); *v = c.direct_dma; return OK; }
int RGBIsEDIDSupported(int *v) { card_info c; read_card(&c); *v = c.edid; return OK; }

/* The EDID of an input: with too small a buffer, *size says how large it must be. */
int RGBGetEDID(unsigned input, unsigned char *edid, unsigned *size)
{
    card_info c;
    read_card(&c);
    if (input >= (unsigned)c.inputs)
        return INVALID_INPUT;
    input_info *in = &c.input[input];
    if (!edid || *size < in->edid_size) {
        *size = in->edid_size;
        return edid ? BUFFER_TOO_SMALL : OK;
    }
    memcpy(edid, in->edid, in->edid_size);
    *size = in->edid_size;
    return OK;
}

static signal_info current_signal(unsigned input, int *exists)
{
    card_info c;
    signal_info none = { 0 };
    read_card(&c);
    *exists = input < (unsigned)c.inputs;
    return *exists ? c.input[input].signal : none;
}

int RGBOpenInput(unsigned input, void **handle)
{
    card_info card;
    if (!loaded)
        return NOT_INITIALISED;
    read_card(&card);
    if (input >= (unsigned)card.inputs)
        return INVALID_INPUT;
    capture *cap = calloc(1, sizeof *cap);
    cap->input = input;
    cap->signal = card.input[input].signal;
    cap->pixel_format = 0;
    cap->show_messages = 1;
    pthread_mutex_init(&cap->lock, NULL);
    reset_settings(cap, &card);
    pthread_mutex_lock(&captures_lock);
    cap->next = captures;
    captures = cap;
    pthread_mutex_unlock(&captures_lock);
    *handle = cap;
    return OK;
}

int RGBStopCapture(void *handle);

int RGBCloseInput(void *handle)
{
    CAPTURE(handle);
    RGBStopCapture(handle);
    pthread_mutex_lock(&captures_lock);
    capture **link = &captures;
    while (*link != cap)
        link = &(*link)->next;
    *link = cap->next;
    pthread_mutex_unlock(&captures_lock);
    free(cap->frame);
    free(cap);
    return OK;
}

int RGBCloseInputs(void **handles, unsigned count)
{
    int error = OK;
    for (unsigned i = 0; i < count; i++)
        if (RGBCloseInput(handles[i]) != OK)
            error = INVALID_HRGBCAPTURE;
    return error;
}

int RGBDetectInput(void *handle)
{
    CAPTURE(handle);
    int exists;
    cap->signal = current_signal(cap->input, &exists);
    return cap->signal.kind == NO_SIGNAL ? SIGNAL_NOT_DETECTED : OK;
}

int RGBSetInput(void *handle, unsigned input)
{
    CAPTURE(handle);
    int exists;
    signal_info signal = current_signal(input, &exists);
    if (!exists)
        return INVALID_INPUT;
    pthread_mutex_lock(&cap->lock);
    cap->input = input;
    cap->signal = signal;
    pthread_mutex_unlock(&cap->lock);
    return OK;
}

int RGBGetInput(void *handle, unsigned *input) { CAPTURE(handle); *input = cap->input; return OK; }
int RGBSetWindow(void *handle, void *window) { CAPTURE(handle); cap->window = window; return OK; }
int RGBGetWindow(void *handle, void **window) { CAPTURE(handle); *window = cap->window; return OK; }

int RGBResetCapture(void *handle)
{
    CAPTURE(handle);
    card_info card;
    read_card(&card);
    pthread_mutex_lock(&cap->lock);
    reset_settings(cap, &card);
    pthread_mutex_unlock(&cap->lock);
    return OK;
}

int RGBGetFrameRate(void *handle, unsigned *rate) { CAPTURE(handle); *rate = (cap->signal.refresh_mhz + 500) / 1000; return OK; }

static void fill_mode(const signal_info *s, int *dvi, int *type, unsigned *total_lines, unsigned *line_rate)
{
    static const int dvi_of[SIGNAL_KINDS] = { 0, 0, 1, 1, 1, 1, 1, 0 };
    static const int type_of[SIGNAL_KINDS] = { 0, 0, 0, 1, 1, 2, 0, 0 };
    *dvi = dvi_of[s->kind];
    *type = type_of[s->kind];
    *total_lines = s->height + s->height / 20;
    *line_rate = (unsigned)((uint64_t)s->refresh_mhz * *total_lines / 1000);
}

int RGBGetModeInfo(void *handle, mode_info *info)
{
    CAPTURE(handle);
    if (info->size != sizeof *info)
        return INVALID_SIZE;
    signal_info s = cap->signal;
    memset(info, 0, sizeof *info);
    info->size = sizeof *info;
    info->state = s.kind == NO_SIGNAL ? 0 : s.kind == NON_AGIMA_DVI ? 2 : 1;
    if (s.kind != NO_SIGNAL) {
        info->refresh = s.refresh_mhz;
        fill_mode(&s, &info->dvi, &info->signal_type, &info->total_lines, &info->line_rate);
    }
    return OK;
}

int RGBGetCaptureState(void *handle, int *state)
{
    CAPTURE(handle);
    *state = cap->signal.kind == NO_SIGNAL ? 0 : cap->signal.kind == NON_AGIMA_DVI ? 2 : 1;
    return OK;
}

/* Simple stored values */
#define STORED(name, type, field, valid, error) \
    int RGBGet##name(void *handle, type *value) { CAPTURE(handle); *value = (type)cap->field; return OK; } \
    int RGBSet##name(void *handle, type value) { CAPTURE(handle); if (!(valid)) return error; cap->field = (int)value; return OK; }
STORED(PixelFormat, int, pixel_format, value >= 0 && value <= 3, INVALID_PIXEL_FORMAT)
STORED(Rotation, int, rotation, value >= 0 && value <= 3, 0x10058)
STORED(Deinterlace, int, deinterlace, value >= 0 && value <= 2, 0x10056)
STORED(VideoStandard, int, video_standard, value >= 0 && value <= 2, 0x10055)
STORED(DMADirect, int, dma_direct, 1, OK)
STORED(DownScaling, int, down_scaling, 1, OK)
int RGBTestVideoStandard(void *handle, int value) { CAPTURE(handle); return value >= 0 && value <= 2 ? OK : 0x10055; }
int RGBIsRotationSupported(void *handle, int *value) { CAPTURE(handle); int e = input_query(cap->input, ROTATION_CAP, value); return e; }
int RGBSetColourDomain(void *handle, int value) { CAPTURE(handle); if (value < 0 || value > 4) return 0x10069; cap->colour_domain = value; return OK; }
int RGBGetColourDomain(void *handle, int *value) { CAPTURE(handle); *value = cap->colour_domain; return OK; }

int RGBSetLinkRate(void *handle, int value)
{
    CAPTURE(handle);
    int supported = 0;
    input_query(cap->input, LINK_RATE_CAP, &supported);
    if (!supported || value < 0 || value > 3)
        return 0x10073;
    cap->link_rate = value;
    return OK;
}
int RGBGetLinkRate(void *handle, int *value) { CAPTURE(handle); *value = cap->link_rate; return OK; }

int RGBGetMessageDelay(void *handle, int *show, unsigned *delay) { CAPTURE(handle); *show = cap->show_messages; *delay = cap->delay; return OK; }
int RGBSetMessageDelay(void *handle, int show, unsigned delay) { CAPTURE(handle); cap->show_messages = show; cap->delay = delay; return OK; }

static int set_text(uint16_t *target, const uint16_t *text)
{
    size_t n = 0;
    if (!text)
        return INVALID_POINTER;
    while (text[n])
        n++;
    if (n >= 256)
        return INVALID_SIZE;
    memcpy(target, text, (n + 1) * sizeof *text);
    return OK;
}
int RGBSetNoSignalTextW(const uint16_t *text) { return set_text(no_signal_text, text); }
int RGBSetInvalidSignalTextW(const uint16_t *text) { return set_text(invalid_signal_text, text); }
int RGBSetNoSignalBackground(uint32_t colour) { no_signal_background = colour; return OK; }
int RGBSetInvalidSignalBackground(uint32_t colour) { invalid_signal_background = colour; return OK; }

int RGBSetOutputSize(void *handle, unsigned width, unsigned height)
{
    CAPTURE(handle);
    if (width < 1 || height < 1 || width > 8192 || height > 8192)
        return INVALID_SIZE;
    pthread_mutex_lock(&cap->lock);
    cap->output_width = width;
    cap->output_height = height;
    pthread_mutex_unlock(&cap->lock);
    return OK;
}
int RGBGetOutputSize(void *handle, unsigned *width, unsigned *height) { CAPTURE(handle); *width = cap->output_width; *height = cap->output_height; return OK; }
int RGBUseOutputBuffers(void *handle, int enable) { CAPTURE(handle); cap->use_output_buffers = enable != 0; return OK; }

int RGBChainOutputBuffer(void *handle, bitmap_info *info, void *bits)
{
    CAPTURE(handle);
    if (!info || !bits)
        return INVALID_POINTER;
    pthread_mutex_lock(&cap->lock);
    cap->chained_info = info;
    cap->chained_bits = bits;
    pthread_mutex_unlock(&cap->lock);
    return OK;
}

static int find_stored(capture *cap, int is_private)
{
    for (int i = 0; i < stored_modes; i++) {
        stored_mode *m = &mode_store[i];
        if (m->input == cap->input && m->width == cap->signal.width && m->height == cap->signal.height
            && m->refresh_mhz == cap->signal.refresh_mhz && m->is_private == (is_private != 0))
            return i;
    }
    return -1;
}

int RGBAddModeToModeStore(void *handle, int is_private)
{
    CAPTURE(handle);
    if (cap->signal.kind == NO_SIGNAL)
        return SIGNAL_NOT_DETECTED;
    if (find_stored(cap, is_private) < 0 && stored_modes < 64) {
        stored_mode m = { cap->input, cap->signal.width, cap->signal.height, cap->signal.refresh_mhz, is_private != 0 };
        mode_store[stored_modes++] = m;
    }
    return OK;
}

int RGBDeleteModeFromModeStore(void *handle, int is_private)
{
    CAPTURE(handle);
    int i = find_stored(cap, is_private);
    if (i < 0)
        return MODE_NOT_FOUND;
    mode_store[i] = mode_store[--stored_modes];
    return OK;
}

/* Frames */
static void set_header(bitmap_info *info, unsigned width, unsigned height, int format)
{
    memset(info, 0, sizeof *info);
    info->header.size = sizeof info->header;
    info->header.width = width;
    info->header.height = height;           /* bottom-up rows */
    info->header.planes = 1;
    info->header.bit_count = bits_per_pixel(format);
    info->header.compression = format == 1 || format == 2 ? 3 : 0;
    info->header.size_image = ((width * info->header.bit_count / 8 + 3) & ~3u) * height;
    if (format == 1) {
        info->masks[0] = 0x7C00; info->masks[1] = 0x03E0; info->masks[2] = 0x001F;
    } else if (format == 2) {
        info->masks[0] = 0xF800; info->masks[1] = 0x07E0; info->masks[2] = 0x001F;
    }
}

/* Fills a frame with a pattern that moves with the frame number, or a plain colour (0x00BBGGRR). */
static void draw(unsigned char *bits, const bitmap_info *info, unsigned frame, int plain, uint32_t colour)
{
    unsigned width = info->header.width, height = info->header.height;
    unsigned stride = (width * info->header.bit_count / 8 + 3) & ~3u;
    for (unsigned y = 0; y < height; y++)
        for (unsigned x = 0; x < width; x++) {
            unsigned r = plain ? colour & 0xFF : (x + frame * 4) & 0xFF;
            unsigned g = plain ? (colour >> 8) & 0xFF : (y + frame * 2) & 0xFF;
            unsigned b = plain ? (colour >> 16) & 0xFF : (frame * 8) & 0xFF;
            unsigned char *p = bits + y * stride + x * (info->header.bit_count / 8);
            if (info->header.bit_count == 32) {
                p[0] = b; p[1] = g; p[2] = r; p[3] = 0;
            } else {
                uint16_t v = info->masks[0] == 0x7C00
                    ? ((r >> 3) << 10) | ((g >> 3) << 5) | (b >> 3)
                    : ((r >> 3) << 11) | ((g >> 2) << 5) | (b >> 3);
                memcpy(p, &v, 2);
            }
        }
}

static uint64_t now_us(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return (uint64_t)t.tv_sec * 1000000 + t.tv_nsec / 1000;
}

/* A changed signal: the mode-change callback, then the values the driver changed itself. */
static void report_mode_change(capture *cap, signal_info signal)
{
    pthread_mutex_lock(&cap->lock);
    cap->signal = signal;
    if (signal.kind != NO_SIGNAL) {
        cap->values[CAPTURE_WIDTH][0] = signal.width;
        cap->values[CAPTURE_HEIGHT][0] = signal.height;
    }
    pthread_mutex_unlock(&cap->lock);
    if (cap->mode_fn) {
        mode_changed_info info = { signal.refresh_mhz, 0, 0, 0, 0, 0 };
        fill_mode(&signal, &info.dvi, &info.signal_type, &info.total_lines, &info.line_rate);
        ((void (*)(void *, mode_changed_info *, void *))cap->mode_fn)(cap, &info, cap->mode_data);
    }
    if (cap->value_fn && signal.kind != NO_SIGNAL) {
        changed_value values[5] = { { 0, cap->values[HOR_POSITION][0] }, { 0, cap->values[HOR_SCALE][0] },
            { 0, cap->values[VER_POSITION][0] }, { 1, (int)signal.width }, { 1, (int)signal.height } };
        ((void (*)(void *, changed_value *, void *))cap->value_fn)(cap, values, cap->value_data);
    }
}

static void *capture_thread(void *argument)
{
    capture *cap = argument;
    unsigned frame = 0;
    uint64_t last_no_signal = 0;
    while (!cap->stop) {
        int exists;
        signal_info signal = current_signal(cap->input, &exists);
        if (!exists) {
            if (cap->error_fn)
                ((void (*)(void *, uint32_t, void *))cap->error_fn)(cap, INVALID_INPUT, cap->error_data);
            cap->capturing = 0;
            break;
        }
        if (memcmp(&signal, &cap->signal, sizeof signal) != 0)
            report_mode_change(cap, signal);
        if (cap->paused) {
            usleep(20000);
            continue;
        }
        pthread_mutex_lock(&cap->lock);
        bitmap_info info;
        set_header(&info, cap->output_width, cap->output_height, cap->pixel_format);
        unsigned char *bits;
        bitmap_info *header = &cap->frame_info;
        if (cap->use_output_buffers && cap->chained_bits && signal.kind != NO_SIGNAL) {
            bits = cap->chained_bits;
            header = cap->chained_info;
            cap->chained_bits = NULL;
        } else {
            cap->frame = realloc(cap->frame, info.header.size_image);
            bits = cap->frame;
        }
        *header = info;
        cap->frame_info = info;
        if (signal.kind == NO_SIGNAL)
            draw(bits, &info, 0, 1, no_signal_background);
        else
            draw(bits, &info, frame++, 0, 0);
        if (bits != cap->frame) {
            cap->frame = realloc(cap->frame, info.header.size_image);
            memcpy(cap->frame, bits, info.header.size_image);
        }
        pthread_mutex_unlock(&cap->lock);

        if (signal.kind == NO_SIGNAL) {
            if (now_us() - last_no_signal >= 1000000) {
                last_no_signal = now_us();
                if (cap->no_signal_fn)
                    ((void (*)(void *, void *))cap->no_signal_fn)(cap, cap->no_signal_data);
                if (cap->draw_no_signal_fn)
                    ((void (*)(void *, void *, void *))cap->draw_no_signal_fn)(cap, NULL, cap->draw_no_signal_data);
            }
            usleep(50000);
            continue;
        }
        if (cap->frame_fn) {
            frame_data data = { sizeof data, header, bits, 0, now_us() * 10, cap->window };
            ((void (*)(void *, frame_data *, void *))cap->frame_fn)(cap, &data, cap->frame_data);
        }
        unsigned rate = signal.refresh_mhz / (cap->values[FRAME_DROPPING][0] + 1);
        usleep(rate ? (useconds_t)(1000000000ull / rate) : 100000);
    }
    return NULL;
}

int RGBStartCapture(void *handle)
{
    CAPTURE(handle);
    if (cap->capturing)
        return OK;
    cap->stop = 0;
    cap->paused = 0;
    cap->capturing = 1;
    if (pthread_create(&cap->thread, NULL, capture_thread, cap) != 0) {
        cap->capturing = 0;
        return 0x10036;
    }
    return OK;
}

int RGBStopCapture(void *handle)
{
    CAPTURE(handle);
    if (cap->thread) {
        cap->stop = 1;
        if (!pthread_equal(cap->thread, pthread_self())) {
            pthread_join(cap->thread, NULL);
            cap->thread = 0;
        }
    }
    cap->capturing = 0;
    return OK;
}

int RGBPauseCapture(void *handle) { CAPTURE(handle); cap->paused = 1; return OK; }
int RGBResumeCapture(void *handle) { CAPTURE(handle); cap->paused = 0; return OK; }
int RGBDrawFrame(void *handle) { CAPTURE(handle); return cap->frame ? OK : SIGNAL_NOT_DETECTED; }

/* Callbacks */
#define CALLBACK(name, fn, data) \
    int RGBSet##name(void *handle, void *callback, void *user_data) \
    { CAPTURE(handle); cap->data = user_data; cap->fn = callback; return OK; }
CALLBACK(FrameCapturedFnEx, frame_fn, frame_data)
CALLBACK(ModeChangedFn, mode_fn, mode_data)
CALLBACK(NoSignalFn, no_signal_fn, no_signal_data)
CALLBACK(DrawNoSignalFn, draw_no_signal_fn, draw_no_signal_data)
CALLBACK(InvalidSignalFn, invalid_fn, invalid_data)
CALLBACK(DrawInvalidSignalFn, draw_invalid_fn, draw_invalid_data)
CALLBACK(ErrorFn, error_fn, error_data)
CALLBACK(ValueChangedFn, value_fn, value_data)

int RGBNoSignal(void *handle)
{
    CAPTURE(handle);
    if (cap->no_signal_fn)
        ((void (*)(void *, void *))cap->no_signal_fn)(cap, cap->no_signal_data);
    if (cap->draw_no_signal_fn)
        ((void (*)(void *, void *, void *))cap->draw_no_signal_fn)(cap, NULL, cap->draw_no_signal_data);
    return OK;
}

int RGBInvalidSignal(void *handle, uint32_t horizontal, uint32_t vertical)
{
    CAPTURE(handle);
    if (cap->invalid_fn)
        ((void (*)(void *, uint32_t, uint32_t, void *))cap->invalid_fn)(cap, horizontal, vertical, cap->invalid_data);
    if (cap->draw_invalid_fn)
        ((void (*)(void *, void *, uint32_t, uint32_t, void *))cap->draw_invalid_fn)(cap, NULL, horizontal, vertical, cap->draw_invalid_data);
    return OK;
}

/* Saving: a BMP file of a BITMAPINFO (header, then masks for bit fields) and its bits. */
static int save_bitmap(const bitmap_info *info, const void *bits, const uint16_t *name)
{
    char path[1024];
    size_t n = 0;
    if (!info || !bits || !name)
        return INVALID_POINTER;
    for (; name[n] && n < sizeof path - 1; n++)
        path[n] = name[n] < 0x80 ? (char)name[n] : '_';
    path[n] = 0;
    FILE *file = fopen(path, "wb");
    if (!file)
        return FILE_NOT_FOUND;
    uint32_t info_size = info->header.size + (info->header.compression == 3 ? 12 : 0);
    uint32_t image = info->header.size_image;
    uint32_t file_size = 14 + info_size + image, offset = 14 + info_size, reserved = 0;
    fwrite("BM", 1, 2, file);
    fwrite(&file_size, 4, 1, file);
    fwrite(&reserved, 4, 1, file);
    fwrite(&offset, 4, 1, file);
    fwrite(info, 1, info_size, file);
    fwrite(bits, 1, image, file);
    return fclose(file) == 0 ? OK : FILE_NOT_FOUND;
}

int RGBSaveBitmapW(void *handle, const bitmap_info *info, const void *bits, const uint16_t *name)
{
    CAPTURE(handle);
    return save_bitmap(info, bits, name);
}

int RGBSaveCurrentFrameW(void *handle, const uint16_t *name)
{
    CAPTURE(handle);
    pthread_mutex_lock(&cap->lock);
    int error = cap->frame ? save_bitmap(&cap->frame_info, cap->frame, name) : SIGNAL_NOT_DETECTED;
    pthread_mutex_unlock(&cap->lock);
    return error;
}
