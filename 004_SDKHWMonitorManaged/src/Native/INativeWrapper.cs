/*
 * Declares the native hardware-monitor calls as an interface, so managed code can work against any
 * implementation. Data comes back through out or ref parameters, and the returned
 * HWMonitorErrorCode tells success from failure. Chassis, CPU and GPU share one flow: get a count,
 * open a descriptor to obtain a handle, then query support, limits and value or register callbacks
 * on that handle, and finally close it. Vision and SQX devices are addressed by index instead.
 */
using System;
using System.Text;

namespace SDK.HWMonitorManaged.Native
{
    public interface INativeWrapper
    {
        // Library functions
        HWMonitorErrorCode Load(out IntPtr hwmDll);
        /// <summary>
        /// Takes the module handle that Load put out.
        /// </summary>
        HWMonitorErrorCode Free(IntPtr hwmDll);

        /// <summary>
        /// Maps a PCI bus and device number to chassis index, slot and order index, and alone among
        /// these methods reports through a bool.
        /// </summary>
        bool GetLogicalDeviceLocation(byte bus, byte device, out Byte chassisIndex, out Byte chassisSlot, out Byte orderIndex);
        HWMonitorErrorCode GetPlatformType(out SupportedPlatform platformType);

        // Chassis
        HWMonitorErrorCode GetChassisCount(out uint chassisCount);
        /// <summary>
        /// The handle put out here is what the chassis queries, callback registration and
        /// CloseChassis take.
        /// </summary>
        HWMonitorErrorCode OpenChassis(ref ChassisDescriptor openDescriptor, out IntPtr chassisHandle);
        HWMonitorErrorCode CloseChassis(IntPtr chassisHandle);

        HWMonitorErrorCode IsChassisParameterSupported(IntPtr chassisHandle, ChassisParameter param, out bool isSupported);
        HWMonitorErrorCode GetChassisParameterMinimum(IntPtr chassisHandle, ChassisParameter param, out Int32 minValue);
        HWMonitorErrorCode GetChassisParameterMaximum(IntPtr chassisHandle, ChassisParameter param, out Int32 maxValue);
        HWMonitorErrorCode GetChassisParameter(IntPtr chassisHandle, ChassisParameter param, out Int32 value);

        // CPU
        HWMonitorErrorCode GetCPUCount(out uint cpuCount);
        HWMonitorErrorCode OpenCPU(ref CpuDescriptor openDescriptor, out IntPtr cpuHandle);
        HWMonitorErrorCode CloseCPU(IntPtr cpuHandle);

        HWMonitorErrorCode IsCPUParameterSupported(IntPtr cpuHandle, CpuParameter param, out bool isSupported);
        HWMonitorErrorCode GetCPUParameterMinimum(IntPtr cpuHandle, CpuParameter param, out Int32 minValue);
        HWMonitorErrorCode GetCPUParameterMaximum(IntPtr cpuHandle, CpuParameter param, out Int32 maxValue);
        HWMonitorErrorCode GetCPUParameter(IntPtr cpuHandle, CpuParameter param, out Int32 value);

        // GPU
        HWMonitorErrorCode GetGPUCount(out uint gpuCount);
        /// <summary>
        /// Card-level GPU facts need no handle, unlike the per-GPU calls that follow OpenGPU.
        /// </summary>
        HWMonitorErrorCode GetNumberGPUPerCard(out uint gpuPerCard);
        HWMonitorErrorCode GetGPUCardType(out GpuCardType cardType);
        HWMonitorErrorCode OpenGPU(ref GpuDescriptor openDescriptor, out IntPtr gpuHandle);
        HWMonitorErrorCode CloseGPU(IntPtr gpuHandle);

        HWMonitorErrorCode IsGPUParameterSupported(IntPtr gpuHandle, GpuParameter param, out bool isSupported);
        HWMonitorErrorCode GetGPUParameterMinimum(IntPtr gpuHandle, GpuParameter param, out Int32 minValue);
        HWMonitorErrorCode GetGPUParameterMaximum(IntPtr gpuHandle, GpuParameter param, out Int32 maxValue);
        HWMonitorErrorCode GetGPUParameter(IntPtr gpuHandle, GpuParameter param, out Int32 value);

        /// <summary>
        /// numParams is the length of both arrays; callbacks go as IntPtr, so a delegate like
        /// ChassisStatusUpdatedDelegate must be converted to a function pointer and kept alive
        /// while native code can call it.
        /// </summary>
        HWMonitorErrorCode RegisterChassisStatusCB(IntPtr chassisHandle, uint numParams, ChassisParameter[] paramArray, IntPtr[] callbackArray);
        HWMonitorErrorCode RegisterCPUStatusCB(IntPtr cpuHandle, uint numParams, CpuParameter[] paramArray, IntPtr[] callbackArray);
        HWMonitorErrorCode RegisterGPUStatusCB(IntPtr gpuHandle, uint numParams, GpuParameter[] paramArray, IntPtr[] callbackArray);

        // Vision
        HWMonitorErrorCode GetVisionCount(out uint deviceCount);
        HWMonitorErrorCode GetVisionParameter(uint deviceIdx, VisionParameter param, out Int32 value);
        HWMonitorErrorCode GetVisionName(uint deviceIdx, uint sizeInBytes, StringBuilder value);

        // Sqx
        HWMonitorErrorCode GetSQXCount(out uint sqxCount);
        HWMonitorErrorCode GetSQXParameter(uint deviceIdx, SqxParameter param, out Int32 value);
        HWMonitorErrorCode GetSQXName(uint deviceIdx, uint sizeInBytes, StringBuilder value);

        // Watchdog
        HWMonitorErrorCode GetWatchdogDefaults(out bool status, out UInt32 timeout);
        HWMonitorErrorCode GetWatchdogStatus(out bool status, out UInt32 timeout);
        HWMonitorErrorCode SetWatchdogStatus(bool status, UInt32 timeout);

        HWMonitorErrorCode GetChassisPSUInformation(IntPtr chassisHandle, out PsuInformation psuInfo);
        /// <summary>
        /// PSU data comes out as a new struct, while the EEPROM struct is passed by ref, so the
        /// caller must create it first.
        /// </summary>
        HWMonitorErrorCode GetChassisEEPROMInformation(IntPtr chassisHandle, ref BackplaneEPROMInformation epromInfo);
    }
}
