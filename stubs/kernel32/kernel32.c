/*
 * Stand-in for kernel32.dll's RtlMoveMemory (the export behind the CopyMemory declaration), built
 * to libkernel32.so: copies count bytes from src to dest.
 */
#include <stdint.h>
#include <string.h>

void RtlMoveMemory(void *dest, const void *src, uint32_t count)
{
    memmove(dest, src, count);
}
