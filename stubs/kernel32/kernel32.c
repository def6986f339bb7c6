/*
 * Stand-in for kernel32.dll's CopyMemory (on Windows a header macro for RtlCopyMemory), built to
 * libkernel32.so: copies count bytes from src to dest.
 */
#include <stdint.h>
#include <string.h>

void CopyMemory(void *dest, const void *src, uint32_t count)
{
    memmove(dest, src, count);
}
