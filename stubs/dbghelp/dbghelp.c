/*
 * Stand-in for dbghelp.dll's MiniDumpWriteDump (Windows system library), built to libdbghelp.so.
 * It writes a real minidump of a Linux process: the MINIDUMP_HEADER ("MDMP"), a stream directory
 * and one MemoryListStream holding every readable region of /proc/<pid>/maps, read from
 * /proc/<pid>/mem. The file handle is a file descriptor, as a SafeFileHandle's value is under Mono.
 */
#define _GNU_SOURCE
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <fcntl.h>
#include <time.h>
#include <unistd.h>

#define MEMORY_LIST_STREAM 5
#define CHUNK (1 << 20)

typedef struct { uint64_t start, size; } region;

static int put(int fd, const void *data, size_t size, off_t at)
{
    return pwrite(fd, data, size, at) == (ssize_t)size;
}

int MiniDumpWriteDump(void *process, uint32_t pid, void *file, uint32_t type,
                      void *exception, void *user_streams, void *callback)
{
    int out = (int)(intptr_t)file;
    char path[64];
    (void)process; (void)exception; (void)user_streams; (void)callback;

    snprintf(path, sizeof path, "/proc/%u/maps", pid);
    FILE *maps = fopen(path, "r");
    snprintf(path, sizeof path, "/proc/%u/mem", pid);
    int mem = open(path, O_RDONLY);
    if (!maps || mem < 0) {
        if (maps) fclose(maps);
        if (mem >= 0) close(mem);
        return 0;
    }

    region *regions = NULL;
    size_t count = 0, capacity = 0;
    char line[512];
    while (fgets(line, sizeof line, maps)) {
        unsigned long long start, end;
        char perms[5];
        if (sscanf(line, "%llx-%llx %4s", &start, &end, perms) != 3 || perms[0] != 'r')
            continue;
        if (count == capacity) {
            capacity = capacity ? capacity * 2 : 64;
            regions = realloc(regions, capacity * sizeof *regions);
        }
        regions[count].start = start;
        regions[count].size = end - start;
        count++;
    }
    fclose(maps);

    /* Header (32 bytes), one directory entry (12), the range count (4), then 16 bytes a range. */
    uint32_t list_rva = 32 + 12;
    uint64_t data_rva = list_rva + 4 + 16 * (uint64_t)count;
    unsigned char *chunk = malloc(CHUNK);
    unsigned char *list = calloc(count ? count : 1, 16);
    uint32_t kept = 0;
    int ok = 1;

    for (size_t i = 0; i < count && ok; i++) {
        uint64_t done = 0;
        while (done < regions[i].size) {
            size_t want = regions[i].size - done > CHUNK ? CHUNK : (size_t)(regions[i].size - done);
            ssize_t got = pread(mem, chunk, want, (off_t)(regions[i].start + done));
            if (got <= 0)
                break;
            if (data_rva + done + got > UINT32_MAX || !put(out, chunk, got, data_rva + done)) {
                ok = 0;
                break;
            }
            done += got;
        }
        if (done == 0)
            continue;
        uint32_t size32 = (uint32_t)done, rva32 = (uint32_t)data_rva;
        memcpy(list + 16 * kept, &regions[i].start, 8);
        memcpy(list + 16 * kept + 8, &size32, 4);
        memcpy(list + 16 * kept + 12, &rva32, 4);
        kept++;
        data_rva += done;
    }
    close(mem);
    free(chunk);
    free(regions);

    uint32_t header[8] = { 0x504d444d /* "MDMP" */, 0xa793, 1, 32, 0, (uint32_t)time(NULL), type, 0 };
    uint32_t directory[3] = { MEMORY_LIST_STREAM, 4 + 16 * kept, list_rva };
    ok = ok && kept > 0
        && put(out, header, sizeof header, 0)
        && put(out, directory, sizeof directory, 32)
        && put(out, &kept, 4, list_rva)
        && put(out, list, 16 * (size_t)kept, list_rva + 4);
    free(list);
    return ok;
}
