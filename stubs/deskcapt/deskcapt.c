/*
 * Stand-in for deskcapt.dll, the native desktop-capture library behind SDK.DesktopCaptureManaged,
 * built to libdeskcapt.so. It grabs an area of the X display named by DISPLAY with XGetImage and
 * writes it into its own buffer, laid out as the BITMAPINFO it was configured with: 16 bpp with
 * 555 or 565 masks or 32 bpp, top-down rows for a negative height, scaled to the bitmap's size.
 */
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

enum { NO_ERROR, INVALID_HANDLE, INVALID_PARAMETER, DISPLAY_NOT_AVAILABLE, INSUFFICIENT_MEMORY, CAPTURE_FAILED };

typedef struct { uint32_t size; int32_t width, height; uint16_t planes, bit_count;
                 uint32_t compression, size_image; int32_t x_ppm, y_ppm; uint32_t clr_used, clr_important; } bitmap_header;
typedef struct { bitmap_header header; uint32_t masks[3]; } bitmap_info;

typedef struct capture {
    struct capture *next;
    int x, y, width, height, bitmap_width, bitmap_height, bytes_per_pixel, configured;
    bitmap_info info;
    unsigned char *buffer;
    size_t stride;
} capture;

typedef struct { Display *display; capture *captures; } library;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static library *loaded;

/* A failed request (an area off the screen) must not end the process, as Xlib's default does. */
static int ignore_error(Display *display, XErrorEvent *event) { (void)display; (void)event; return 0; }

int DeskCaptLoad(void **handle)
{
    pthread_mutex_lock(&lock);
    if (!loaded) {
        Display *display = XOpenDisplay(NULL);
        if (display) {
            XSetErrorHandler(ignore_error);
            loaded = calloc(1, sizeof *loaded);
            loaded->display = display;
        }
    }
    *handle = loaded;
    pthread_mutex_unlock(&lock);
    return loaded ? NO_ERROR : DISPLAY_NOT_AVAILABLE;
}

int DeskCaptFree(void *handle)
{
    pthread_mutex_lock(&lock);
    int error = handle && handle == loaded ? NO_ERROR : INVALID_HANDLE;
    if (!error) {
        while (loaded->captures) {
            capture *next = loaded->captures->next;
            free(loaded->captures->buffer);
            free(loaded->captures);
            loaded->captures = next;
        }
        XCloseDisplay(loaded->display);
        free(loaded);
        loaded = NULL;
    }
    pthread_mutex_unlock(&lock);
    return error;
}

static capture *find(void *handle)
{
    capture *c = loaded ? loaded->captures : NULL;
    while (c && c != handle)
        c = c->next;
    return c;
}

int DeskCaptCreateCapture(void *library_handle, void **handle)
{
    pthread_mutex_lock(&lock);
    int error = library_handle && library_handle == loaded ? NO_ERROR : INVALID_HANDLE;
    if (!error) {
        capture *c = calloc(1, sizeof *c);
        c->next = loaded->captures;
        loaded->captures = c;
        *handle = c;
    }
    pthread_mutex_unlock(&lock);
    return error;
}

int DeskCaptConfigureCapture(void *handle, int x, int y, int width, int height, int bitmap_width,
                             int bitmap_height, int bytes_per_pixel, void **buffer, void **bitmap_info_block)
{
    pthread_mutex_lock(&lock);
    capture *c = find(handle);
    int error = !c ? INVALID_HANDLE : NO_ERROR;
    const bitmap_info *info = bitmap_info_block ? *bitmap_info_block : NULL;
    if (!error && (width <= 0 || height <= 0 || bitmap_width <= 0 || bitmap_height <= 0 || !info
                   || (bytes_per_pixel != 2 && bytes_per_pixel != 4) || info->header.bit_count != bytes_per_pixel * 8))
        error = INVALID_PARAMETER;
    if (!error) {
        size_t stride = ((size_t)bitmap_width * bytes_per_pixel + 3) & ~(size_t)3;
        unsigned char *data = realloc(c->buffer, stride * bitmap_height);
        if (!data) {
            error = INSUFFICIENT_MEMORY;
        } else {
            c->buffer = data;
            c->stride = stride;
            c->x = x; c->y = y; c->width = width; c->height = height;
            c->bitmap_width = bitmap_width; c->bitmap_height = bitmap_height;
            c->bytes_per_pixel = bytes_per_pixel;
            c->info = *info;
            if (c->info.header.compression != 3) {     /* no masks given: the default layout */
                c->info.masks[0] = bytes_per_pixel == 2 ? 0x7C00 : 0xFF0000;
                c->info.masks[1] = bytes_per_pixel == 2 ? 0x03E0 : 0x00FF00;
                c->info.masks[2] = bytes_per_pixel == 2 ? 0x001F : 0x0000FF;
            }
            c->configured = 1;
            memset(c->buffer, 0, stride * bitmap_height);
            *buffer = c->buffer;
            *bitmap_info_block = &c->info;
        }
    }
    pthread_mutex_unlock(&lock);
    return error;
}

static int shift_of(unsigned long mask) { int s = 0; while (mask && !(mask & 1)) { mask >>= 1; s++; } return s; }
static int bits_of(unsigned long mask) { int b = 0; mask >>= shift_of(mask); while (mask & 1) { mask >>= 1; b++; } return b; }

/* Scales an 8-bit component into a mask. */
static uint32_t pack(unsigned value, uint32_t mask) { return ((value >> (8 - bits_of(mask))) << shift_of(mask)) & mask; }

/* An 8-bit component of an X pixel. */
static unsigned unpack(unsigned long pixel, unsigned long mask)
{
    int bits = bits_of(mask);
    unsigned value = (unsigned)((pixel & mask) >> shift_of(mask));
    return bits >= 8 ? value >> (bits - 8) : bits > 0 ? value * 255 / ((1u << bits) - 1) : 0;
}

int DeskCaptUpdateCapture(void *handle)
{
    pthread_mutex_lock(&lock);
    capture *c = find(handle);
    int error = !c ? INVALID_HANDLE : !c->configured ? INVALID_PARAMETER : NO_ERROR;
    if (!error) {
        Display *display = loaded->display;
        Window root = DefaultRootWindow(display);
        XWindowAttributes screen;
        XGetWindowAttributes(display, root, &screen);
        /* Only the part of the area on the screen is grabbed; the rest stays black. */
        int left = c->x > 0 ? c->x : 0, top = c->y > 0 ? c->y : 0;
        int right = c->x + c->width < screen.width ? c->x + c->width : screen.width;
        int bottom = c->y + c->height < screen.height ? c->y + c->height : screen.height;
        XImage *image = right > left && bottom > top
            ? XGetImage(display, root, left, top, right - left, bottom - top, AllPlanes, ZPixmap) : NULL;
        if (right > left && bottom > top && !image)
            error = CAPTURE_FAILED;
        int top_down = c->info.header.height < 0;
        for (int row = 0; row < c->bitmap_height && !error; row++) {
            unsigned char *line = c->buffer + c->stride * (top_down ? row : c->bitmap_height - 1 - row);
            int sy = c->y + (int)((long)row * c->height / c->bitmap_height);
            for (int column = 0; column < c->bitmap_width; column++) {
                int sx = c->x + (int)((long)column * c->width / c->bitmap_width);
                unsigned r = 0, g = 0, b = 0;
                if (image && sx >= left && sx < right && sy >= top && sy < bottom) {
                    unsigned long pixel = XGetPixel(image, sx - left, sy - top);
                    r = unpack(pixel, image->red_mask);
                    g = unpack(pixel, image->green_mask);
                    b = unpack(pixel, image->blue_mask);
                }
                uint32_t value = pack(r, c->info.masks[0]) | pack(g, c->info.masks[1]) | pack(b, c->info.masks[2]);
                if (c->bytes_per_pixel == 4)    /* the unused byte reads as opaque */
                    value |= ~(c->info.masks[0] | c->info.masks[1] | c->info.masks[2]);
                memcpy(line + (size_t)column * c->bytes_per_pixel, &value, c->bytes_per_pixel);
            }
        }
        if (image)
            XDestroyImage(image);
    }
    pthread_mutex_unlock(&lock);
    return error;
}

int DeskCaptFreeCapture(void *handle)
{
    pthread_mutex_lock(&lock);
    capture **link = loaded ? &loaded->captures : NULL;
    while (link && *link && *link != handle)
        link = &(*link)->next;
    int error = link && *link ? NO_ERROR : INVALID_HANDLE;
    if (!error) {
        capture *c = *link;
        *link = c->next;
        free(c->buffer);
        free(c);
    }
    pthread_mutex_unlock(&lock);
    return error;
}
