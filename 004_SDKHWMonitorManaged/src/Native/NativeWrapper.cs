/*
 * Exposes the hardware-monitor library to managed code as an INativeWrapper: each public method
 * hands its arguments straight to a private extern declared against hwmonitor.dll and returns what
 * the library returns. Handles come back as IntPtr values from Load and the Open calls, and must
 * be passed to the matching Free and Close calls and to the per-device queries in between; nothing
 * here keeps or checks them. Vision and SQX cards are reached by an index, and the watchdog by
 * neither, so they need no Open or Close. The class holds no state of its own.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace SDK.HWMonitorManaged.Native
{
    /// <summary>
    /// Forwards each INativeWrapper call unchanged to the hardware-monitor library's entry point of
    /// the same name with the "HWM" prefix; no validation, no conversion: callers check the codes.
    /// </summary>
    public class NativeWrapper : INativeWrapper
    {
        /// <summary>
        /// Resolved through the platform's normal library search when the first extern in this
        /// class is called; if the file cannot be found, that call throws DllNotFoundException
        /// rather than returning an error code.
        /// </summary>
        private const String DllLocation = "hwmonitor.dll";

        /// <summary>
        /// The out IntPtr receives the library's own handle; Free takes the same value back, so the
        /// caller keeps it between the two calls.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "HWMLoad")]
        private static extern HWMonitorErrorCode HWMLoad(out IntPtr hwmDll);

        [DllImport(DllLocation, EntryPoint = "HWMFree")]
        private static extern HWMonitorErrorCode HWMFree(IntPtr hwmDll);

        /// <summary>
        /// Unlike the other entry points this one returns a bool instead of an error code,
        /// marshaled by the default rules for bool as a 4-byte Win32 BOOL, so a failure carries no
        /// reason, only false.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "HWMGetLogicalDeviceLocation")]
        private static extern bool HWMGetLogicalDeviceLocation(byte bus, byte device, out Byte chassisIndex, out Byte chassisSlot, out Byte orderIndex);

        /// <summary>
        /// SupportedPlatform and the other enums are marshaled as their underlying integer type, so
        /// their values must match the library's numbering exactly.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "HWMGetPlatformType")]
        private static extern HWMonitorErrorCode HWMGetPlatformType(out SupportedPlatform platformType);

        [DllImport(DllLocation, EntryPoint = "HWMGetChassisCount")]
        private static extern HWMonitorErrorCode HWMGetChassisCount(out uint chassisCount);

        /// <summary>
        /// The descriptor is passed by ref, so the library both reads the fields the caller filled
        /// in and can write back into them; the handle returned through chassisHandle is what every
        /// chassis query and CloseChassis take.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "HWMOpenChassis")]
        private static extern HWMonitorErrorCode HWMOpenChassis(ref ChassisDescriptor openDescriptor, out IntPtr chassisHandle);

        [DllImport(DllLocation, EntryPoint = "HWMCloseChassis")]
        private static extern HWMonitorErrorCode HWMCloseChassis(IntPtr chassisHandle);

        /// <summary>
        /// Each device kind has the same four queries on an open handle: whether a parameter is
        /// supported, its minimum, its maximum and its current value, each Int32 coming back
        /// through an out argument; the out bool also crosses as a 4-byte BOOL.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "HWMIsChassisParameterSupported")]
        private static extern HWMonitorErrorCode HWMIsChassisParameterSupported(IntPtr chassisHandle, ChassisParameter param, out bool isSupported);

        [DllImport(DllLocation, EntryPoint = "HWMGetChassisParameterMinimum")]
        private static extern HWMonitorErrorCode HWMGetChassisParameterMinimum(IntPtr chassisHandle, ChassisParameter param, out Int32 minValue);

        [DllImport(DllLocation, EntryPoint = "HWMGetChassisParameterMaximum")]
        private static extern HWMonitorErrorCode HWMGetChassisParameterMaximum(IntPtr chassisHandle, ChassisParameter param, out Int32 maxValue);

        [DllImport(DllLocation, EntryPoint = "HWMGetChassisParameter")]
        private static extern HWMonitorErrorCode HWMGetChassisParameter(IntPtr chassisHandle, ChassisParameter param, out Int32 value);

        [DllImport(DllLocation, EntryPoint = "HWMGetCPUCount")]
        private static extern HWMonitorErrorCode HWMGetCPUCount(out uint cpuCount);

        [DllImport(DllLocation, EntryPoint = "HWMOpenCPU")]
        private static extern HWMonitorErrorCode HWMOpenCPU(ref CpuDescriptor openDescriptor, out IntPtr cpuHandle);

        [DllImport(DllLocation, EntryPoint = "HWMCloseCPU")]
        private static extern HWMonitorErrorCode HWMCloseCPU(IntPtr cpuHandle);

        [DllImport(DllLocation, EntryPoint = "HWMIsCPUParameterSupported")]
        private static extern HWMonitorErrorCode HWMIsCPUParameterSupported(IntPtr cpuHandle, CpuParameter param, out bool isSupported);

        [DllImport(DllLocation, EntryPoint = "HWMGetCPUParameterMinimum")]
        private static extern HWMonitorErrorCode HWMGetCPUParameterMinimum(IntPtr cpuHandle, CpuParameter param, out Int32 minValue);

        [DllImport(DllLocation, EntryPoint = "HWMGetCPUParameterMaximum")]
        private static extern HWMonitorErrorCode HWMGetCPUParameterMaximum(IntPtr cpuHandle, CpuParameter param, out Int32 maxValue);

        [DllImport(DllLocation, EntryPoint = "HWMGetCPUParameter")]
        private static extern HWMonitorErrorCode HWMGetCPUParameter(IntPtr cpuHandle, CpuParameter param, out Int32 value);

        [DllImport(DllLocation, EntryPoint = "HWMGetGPUCount")]
        private static extern HWMonitorErrorCode HWMGetGPUCount(out uint gpuCount);

        /// <summary>
        /// This and the card-type query take no device handle or index, so they describe the GPUs
        /// as a whole rather than one card.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "HWMGetNumberGPUPerCard")]
        private static extern HWMonitorErrorCode HWMGetNumberGPUPerCard(out uint gpuPerCard);

        [DllImport(DllLocation, EntryPoint = "HWMGetGPUCardType")]
        private static extern HWMonitorErrorCode HWMGetGPUCardType(out GpuCardType cardType);

        [DllImport(DllLocation, EntryPoint = "HWMOpenGPU")]
        private static extern HWMonitorErrorCode HWMOpenGPU(ref GpuDescriptor openDescriptor, out IntPtr gpuHandle);

        [DllImport(DllLocation, EntryPoint = "HWMCloseGPU")]
        private static extern HWMonitorErrorCode HWMCloseGPU(IntPtr gpuHandle);

        [DllImport(DllLocation, EntryPoint = "HWMIsGPUParameterSupported")]
        private static extern HWMonitorErrorCode HWMIsGPUParameterSupported(IntPtr gpuHandle, GpuParameter param, out bool isSupported);

        [DllImport(DllLocation, EntryPoint = "HWMGetGPUParameterMinimum")]
        private static extern HWMonitorErrorCode HWMGetGPUParameterMinimum(IntPtr gpuHandle, GpuParameter param, out Int32 minValue);

        [DllImport(DllLocation, EntryPoint = "HWMGetGPUParameterMaximum")]
        private static extern HWMonitorErrorCode HWMGetGPUParameterMaximum(IntPtr gpuHandle, GpuParameter param, out Int32 maxValue);

        [DllImport(DllLocation, EntryPoint = "HWMGetGPUParameter")]
        private static extern HWMonitorErrorCode HWMGetGPUParameter(IntPtr gpuHandle, GpuParameter param, out Int32 value);

        /// <summary>
        /// paramArray and callbackArray are marshaled as native arrays, and numParams is passed
        /// beside them unchanged; nothing here checks it against either array's length, so the
        /// caller keeps the three consistent.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "HWMRegisterChassisStatusCB")]
        private static extern HWMonitorErrorCode HWMRegisterChassisStatusCB(IntPtr chassisHandle, uint numParams, ChassisParameter[] paramArray, IntPtr[] callbackArray);

        [DllImport(DllLocation, EntryPoint = "HWMRegisterCPUStatusCB")]
        private static extern HWMonitorErrorCode HWMRegisterCPUStatusCB(IntPtr cpuHandle, uint numParams, CpuParameter[] paramArray, IntPtr[] callbackArray);

        [DllImport(DllLocation, EntryPoint = "HWMRegisterGPUStatusCB")]
        private static extern HWMonitorErrorCode HWMRegisterGPUStatusCB(IntPtr gpuHandle, uint numParams, GpuParameter[] paramArray, IntPtr[] callbackArray);

        /// <summary>
        /// Vision devices, like SQX cards, are addressed by an index instead of a handle, so they
        /// need no Open or Close.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "HWMGetVisionCount")]
        private static extern HWMonitorErrorCode HWMGetVisionCount(out uint deviceCount);

        [DllImport(DllLocation, EntryPoint = "HWMGetVisionParameter")]
        private static extern HWMonitorErrorCode HWMGetVisionParameter(uint deviceIdx, VisionParameter param, out Int32 value);

        /// <summary>
        /// The name is written into the caller's StringBuilder, which the default ANSI marshaling
        /// treats as a byte buffer; sizeInBytes is passed as given and is not tied to the builder's
        /// capacity here, so callers set the capacity to at least that size.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "HWMGetVisionName")]
        private static extern HWMonitorErrorCode HWMGetVisionName(uint deviceIdx, uint sizeInBytes, StringBuilder value);

        [DllImport(DllLocation, EntryPoint = "HWMGetSQXCount")]
        private static extern HWMonitorErrorCode HWMGetSQXCount(out uint sqxCount);

        [DllImport(DllLocation, EntryPoint = "HWMGetSQXParameter")]
        private static extern HWMonitorErrorCode HWMGetSQXParameter(uint deviceIdx, SqxParameter param, out Int32 value);

        [DllImport(DllLocation, EntryPoint = "HWMGetSQXName")]
        private static extern HWMonitorErrorCode HWMGetSQXName(uint deviceIdx, uint sizeInBytes, StringBuilder value);

        /// <summary>
        /// Defaults and current status share one shape, an enabled flag plus a timeout, both
        /// returned through out arguments.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "HWMGetWatchdogDefaults")]
        private static extern HWMonitorErrorCode HWMGetWatchdogDefaults(out bool status, out UInt32 timeout);

        [DllImport(DllLocation, EntryPoint = "HWMGetWatchdogStatus")]
        private static extern HWMonitorErrorCode HWMGetWatchdogStatus(out bool status, out UInt32 timeout);

        /// <summary>
        /// status and timeout are passed by value; the library's error code is the only report of
        /// whether it accepted them.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "HWMSetWatchdogStatus")]
        private static extern HWMonitorErrorCode HWMSetWatchdogStatus(bool status, UInt32 timeout);

        /// <summary>
        /// out lets the library fill the whole PsuInformation struct; whatever the caller had in it
        /// is not sent.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "HWMGetChassisPSUInformation")]
        private static extern HWMonitorErrorCode HWMGetChassisPSUInformation(IntPtr chassisHandle, out PsuInformation psuInfo);

        /// <summary>
        /// ref, unlike the PSU call above, sends the caller's BackplaneEPROMInformation in as well
        /// as back, so the struct must be initialised before the call, as C# requires for any ref
        /// argument.
        /// </summary>
        [DllImport(DllLocation, EntryPoint = "HWMGetChassisEEPROMInformation")]
        private static extern HWMonitorErrorCode HWMGetChassisEEPROMInformation(IntPtr chassisHandle, ref BackplaneEPROMInformation epromInfo);

        #region Implementation of INativeWrapper

        /// <summary>
        /// The wrapper methods keep the externs' parameter order and directions, so out and ref
        /// arguments reach the caller as the library left them.
        /// </summary>
        public HWMonitorErrorCode Load(out IntPtr hwmDll) => HWMLoad(out hwmDll);

        public HWMonitorErrorCode Free(IntPtr hwmDll) => HWMFree(hwmDll);

        /// <summary>
        /// bus and device go through as bytes; callers holding wider values narrow them before
        /// calling.
        /// </summary>
        public bool GetLogicalDeviceLocation(byte bus, byte device, out Byte chassisIndex, out Byte chassisSlot, out Byte orderIndex) => HWMGetLogicalDeviceLocation(bus, device, out chassisIndex, out chassisSlot, out orderIndex);

        public HWMonitorErrorCode GetPlatformType(out SupportedPlatform platformType) => HWMGetPlatformType(out platformType);

        public HWMonitorErrorCode GetChassisCount(out uint chassisCount) => HWMGetChassisCount(out chassisCount);

        /// <summary>
        /// openDescriptor is passed by ref through to the extern, so any change the library makes
        /// to it is visible to the caller afterwards.
        /// </summary>
        public HWMonitorErrorCode OpenChassis(ref ChassisDescriptor openDescriptor, out IntPtr chassisHandle) => HWMOpenChassis(ref openDescriptor, out chassisHandle);

        /// <summary>
        /// Close calls take the handle by value; the IntPtr the caller holds is unchanged
        /// afterwards, so clearing it is up to the caller.
        /// </summary>
        public HWMonitorErrorCode CloseChassis(IntPtr chassisHandle) => HWMCloseChassis(chassisHandle);

        public HWMonitorErrorCode IsChassisParameterSupported(IntPtr chassisHandle, ChassisParameter param, out bool isSupported) => HWMIsChassisParameterSupported(chassisHandle, param, out isSupported);

        public HWMonitorErrorCode GetChassisParameterMinimum(IntPtr chassisHandle, ChassisParameter param, out Int32 minValue) => HWMGetChassisParameterMinimum(chassisHandle, param, out minValue);

        public HWMonitorErrorCode GetChassisParameterMaximum(IntPtr chassisHandle, ChassisParameter param, out Int32 maxValue) => HWMGetChassisParameterMaximum(chassisHandle, param, out maxValue);

        public HWMonitorErrorCode GetChassisParameter(IntPtr chassisHandle, ChassisParameter param, out Int32 value) => HWMGetChassisParameter(chassisHandle, param, out value);

        public HWMonitorErrorCode GetCPUCount(out uint cpuCount) => HWMGetCPUCount(out cpuCount);

        public HWMonitorErrorCode OpenCPU(ref CpuDescriptor openDescriptor, out IntPtr cpuHandle) => HWMOpenCPU(ref openDescriptor, out cpuHandle);

        public HWMonitorErrorCode CloseCPU(IntPtr cpuHandle) => HWMCloseCPU(cpuHandle);

        public HWMonitorErrorCode IsCPUParameterSupported(IntPtr cpuHandle, CpuParameter param, out bool isSupported) => HWMIsCPUParameterSupported(cpuHandle, param, out isSupported);

        public HWMonitorErrorCode GetCPUParameterMinimum(IntPtr cpuHandle, CpuParameter param, out Int32 minValue) => HWMGetCPUParameterMinimum(cpuHandle, param, out minValue);

        public HWMonitorErrorCode GetCPUParameterMaximum(IntPtr cpuHandle, CpuParameter param, out Int32 maxValue) => HWMGetCPUParameterMaximum(cpuHandle, param, out maxValue);

        public HWMonitorErrorCode GetCPUParameter(IntPtr cpuHandle, CpuParameter param, out Int32 value) => HWMGetCPUParameter(cpuHandle, param, out value);

        public HWMonitorErrorCode GetGPUCount(out uint gpuCount) => HWMGetGPUCount(out gpuCount);

        public HWMonitorErrorCode GetNumberGPUPerCard(out uint gpuPerCard) => HWMGetNumberGPUPerCard(out gpuPerCard);

        public HWMonitorErrorCode GetGPUCardType(out GpuCardType cardType) => HWMGetGPUCardType(out cardType);

        public HWMonitorErrorCode OpenGPU(ref GpuDescriptor openDescriptor, out IntPtr gpuHandle) => HWMOpenGPU(ref openDescriptor, out gpuHandle);

        public HWMonitorErrorCode CloseGPU(IntPtr gpuHandle) => HWMCloseGPU(gpuHandle);

        public HWMonitorErrorCode IsGPUParameterSupported(IntPtr gpuHandle, GpuParameter param, out bool isSupported) => HWMIsGPUParameterSupported(gpuHandle, param, out isSupported);

        public HWMonitorErrorCode GetGPUParameterMinimum(IntPtr gpuHandle, GpuParameter param, out Int32 minValue) => HWMGetGPUParameterMinimum(gpuHandle, param, out minValue);

        public HWMonitorErrorCode GetGPUParameterMaximum(IntPtr gpuHandle, GpuParameter param, out Int32 maxValue) => HWMGetGPUParameterMaximum(gpuHandle, param, out maxValue);

        public HWMonitorErrorCode GetGPUParameter(IntPtr gpuHandle, GpuParameter param, out Int32 value) => HWMGetGPUParameter(gpuHandle, param, out value);

        /// <summary>
        /// No copy or length check is made here; the same array references and numParams go through
        /// as given.
        /// </summary>
        public HWMonitorErrorCode RegisterChassisStatusCB(IntPtr chassisHandle, uint numParams, ChassisParameter[] paramArray, IntPtr[] callbackArray) => HWMRegisterChassisStatusCB(chassisHandle, numParams, paramArray, callbackArray);

        public HWMonitorErrorCode RegisterCPUStatusCB(IntPtr cpuHandle, uint numParams, CpuParameter[] paramArray, IntPtr[] callbackArray) => HWMRegisterCPUStatusCB(cpuHandle, numParams, paramArray, callbackArray);

        public HWMonitorErrorCode RegisterGPUStatusCB(IntPtr gpuHandle, uint numParams, GpuParameter[] paramArray, IntPtr[] callbackArray) => HWMRegisterGPUStatusCB(gpuHandle, numParams, paramArray, callbackArray);

        public HWMonitorErrorCode GetVisionCount(out uint deviceCount) => HWMGetVisionCount(out deviceCount);

        public HWMonitorErrorCode GetVisionParameter(uint deviceIdx, VisionParameter param, out Int32 value) => HWMGetVisionParameter(deviceIdx, param, out value);

        /// <summary>
        /// The same StringBuilder instance reaches the library, so after the call the caller reads
        /// the name from the builder it passed.
        /// </summary>
        public HWMonitorErrorCode GetVisionName(uint deviceIdx, uint sizeInBytes, StringBuilder value) => HWMGetVisionName(deviceIdx, sizeInBytes, value);

        public HWMonitorErrorCode GetSQXCount(out uint sqxCount) => HWMGetSQXCount(out sqxCount);

        public HWMonitorErrorCode GetSQXParameter(uint deviceIdx, SqxParameter param, out Int32 value) => HWMGetSQXParameter(deviceIdx, param, out value);

        public HWMonitorErrorCode GetSQXName(uint deviceIdx, uint sizeInBytes, StringBuilder value) => HWMGetSQXName(deviceIdx, sizeInBytes, value);

        public HWMonitorErrorCode GetWatchdogDefaults(out bool status, out UInt32 timeout) => HWMGetWatchdogDefaults(out status, out timeout);

        public HWMonitorErrorCode GetWatchdogStatus(out bool status, out UInt32 timeout) => HWMGetWatchdogStatus(out status, out timeout);

        public HWMonitorErrorCode SetWatchdogStatus(bool status, UInt32 timeout) => HWMSetWatchdogStatus(status, timeout);

        public HWMonitorErrorCode GetChassisPSUInformation(IntPtr chassisHandle, out PsuInformation psuInfo) => HWMGetChassisPSUInformation(chassisHandle, out psuInfo);

        /// <summary>
        /// ref passes through unchanged, so the caller's struct is both input and output of the
        /// library call.
        /// </summary>
        public HWMonitorErrorCode GetChassisEEPROMInformation(IntPtr chassisHandle, ref BackplaneEPROMInformation epromInfo) => HWMGetChassisEEPROMInformation(chassisHandle, ref epromInfo);

        #endregion
    }
}
