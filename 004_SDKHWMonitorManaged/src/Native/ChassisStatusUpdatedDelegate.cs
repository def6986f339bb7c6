/*
 * Cdecl signature native code uses to report a new chassis parameter value, returning an error
 * code.
 */
using System;
using System.Runtime.InteropServices;

namespace SDK.HWMonitorManaged.Native
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate HWMonitorErrorCode ChassisStatusUpdatedDelegate(IntPtr chassisHandle, ChassisParameter param, Int32 newValue, IntPtr userData);
}
