/*
 * Cdecl signature native code uses to report a new GPU parameter value.
 */
using System;
using System.Runtime.InteropServices;

namespace SDK.HWMonitorManaged.Native
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate HWMonitorErrorCode GpuStatusUpdatedDelegate(IntPtr gpuHandle, GpuParameter param, Int32 newValue, IntPtr userData);
}
