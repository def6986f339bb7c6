/*
 * Wraps a native hardware monitor library behind an injected INativeWrapper. Each public method
 * forwards to the wrapper, turns its status code into a HardwareMonitorException through
 * ThrowIfError, and converts out values to managed types. Load must run first to obtain the
 * library handle. Chassis, CPU and GPU work then follows an open, query, close pattern through
 * typed safe handles, whose Dispose calls back into the matching Close method. Callback
 * registration keeps delegates alive on those handles, and disposing this object frees the library
 * handle once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

using SDK.HWMonitorManaged.Native;
using SDK.Shared;

namespace SDK.HWMonitorManaged
{
    /// <summary>
    /// Wrapper to manage all access to the Hardware Monitor.
    /// </summary>
    public class HardwareMonitorManaged : IDisposable
    {
        /// <summary>
        /// Every native call goes through this field, and it is never null because the constructor
        /// rejects a null wrapper.
        /// </summary>
        private readonly INativeWrapper wrapper;
        /// <summary>
        /// Set only after the free call returns without throwing, so a failed free leaves it false
        /// and a later Dispose tries again.
        /// </summary>
        private bool disposed;

        #region Constructor, Destructor

        public HardwareMonitorManaged(INativeWrapper nativeWrapper)
        {
            ComponentName = GetType().FullName;
            wrapper = nativeWrapper.ThrowIfNull(nameof(nativeWrapper));
        }

        /// <summary>
        /// Runs the same free path as Dispose(), because Dispose(bool) does not branch on the
        /// disposing flag.
        /// </summary>
        ~HardwareMonitorManaged()
        {
            Dispose(false);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Publicly settable, and Load replaces it with a new handle on every successful call.
        /// </summary>
        public SdkSafeHandle LibraryHandle { get; set; }

        public string ComponentName { get; }

        /// <summary>
        /// True only when a handle exists and wraps a non-zero pointer. A null handle makes the
        /// conditional yield null, and null == false is false.
        /// </summary>
        public bool IsLibraryLoaded => LibraryHandle?.DangerousGetHandle().Equals(IntPtr.Zero) == false;

        #endregion

        #region Public Methods

        #region Library, Logical Devices

        /// <summary>
        /// If the native load returns a non-zero status, ThrowIfError throws before LibraryHandle
        /// is assigned, so a failed load leaves any earlier handle in place.
        /// </summary>
        public virtual void Load()
        {
            try
            {
                wrapper.Load(out var libraryHandle).ThrowIfError(ComponentName);
                LibraryHandle = new SdkSafeHandle();
                LibraryHandle.SetSafeHandle(libraryHandle);
            }
            catch (DllNotFoundException)
            {
                // A missing native DLL surfaces as DllNotFoundException from the wrapper call, and
                // it is traced and rethrown unchanged.
                Trace.WriteLine("HWMonitor Load - hwmonitor.dll not found.");
                throw;
            }
        }

        /// <summary>
        /// Unlike the other methods, this returns the wrapper's boolean directly and performs no
        /// status check.
        /// </summary>
        public virtual bool GetLogicalDeviceLocation(byte bus, byte device, out byte chassisIndex, out byte chassisSlot, out byte orderIndex)
            => wrapper.GetLogicalDeviceLocation(bus, device, out chassisIndex, out chassisSlot, out orderIndex);

        public virtual SupportedPlatform GetPlatformType()
        {
            wrapper.GetPlatformType(out var platform).ThrowIfError(ComponentName);
            return platform;
        }

        #endregion

        #region Chassis

        /// <summary>
        /// The native count is unsigned and is narrowed to int with an unchecked cast.
        /// </summary>
        public virtual int GetChassisCount()
        {
            wrapper.GetChassisCount(out var count).ThrowIfError(ComponentName);
            return (int)count;
        }

        /// <summary>
        /// The descriptor's Size field carries the struct's own marshalled size to the native side,
        /// alongside the chassis index and platform.
        /// </summary>
        public virtual ChassisSafeHandle OpenChassis(int chassisIdx, SupportedPlatform platform)
        {
            var chassisDescriptor = new ChassisDescriptor
            {
                Size = (uint)Marshal.SizeOf<ChassisDescriptor>(),
                ChassisNumber = (uint)chassisIdx,
                Platform = platform
            };
            var handle = IntPtr.Zero;
            // If the native open fails, ThrowIfError throws before any safe handle is created, so
            // nothing is left to close.
            wrapper.OpenChassis(ref chassisDescriptor, out handle).ThrowIfError(ComponentName);

            // The safe handle keeps a reference to this object, so its Dispose can call
            // CloseChassis and then free the callback handles.
            var chassisHandle = new ChassisSafeHandle(this);
            chassisHandle.SetSafeHandle(handle);
            return chassisHandle;
        }

        public virtual void CloseChassis(ChassisSafeHandle chassisHandle)
        {
            chassisHandle.ThrowIfNull(nameof(chassisHandle));

            wrapper.CloseChassis(chassisHandle.DangerousGetHandle()).ThrowIfError(ComponentName);
        }

        /// <summary>
        /// A parameter counts as supported only if the native flag is true and its current value is
        /// non-zero. For example, a supported parameter that reads 0 reports false. When the flag
        /// is false, the read is skipped by short-circuit evaluation.
        /// </summary>
        public virtual bool IsChassisParameterSupported(ChassisSafeHandle chassisHandle, ChassisParameter param)
        {
            chassisHandle.ThrowIfNull(nameof(chassisHandle));

            var isSupported = false;
            wrapper.IsChassisParameterSupported(chassisHandle.DangerousGetHandle(), param, out isSupported).ThrowIfError(ComponentName);
            // The extra GetChassisParameter call can itself throw when its native read fails, even
            // after the flag came back true.
            return isSupported && GetChassisParameter(chassisHandle, param) != 0;
        }

        public virtual int GetChassisParameterMinimum(ChassisSafeHandle chassisHandle, ChassisParameter param)
        {
            chassisHandle.ThrowIfNull(nameof(chassisHandle));

            var value = 0;
            wrapper.GetChassisParameterMinimum(chassisHandle.DangerousGetHandle(), param, out value).ThrowIfError(ComponentName);
            return value;
        }

        public virtual int GetChassisParameterMaximum(ChassisSafeHandle chassisHandle, ChassisParameter param)
        {
            chassisHandle.ThrowIfNull(nameof(chassisHandle));

            var value = 0;
            wrapper.GetChassisParameterMaximum(chassisHandle.DangerousGetHandle(), param, out value).ThrowIfError(ComponentName);
            return value;
        }

        /// <summary>
        /// Returns the raw native integer, and IsChassisParameterSupported relies on it as the
        /// second half of its check.
        /// </summary>
        public virtual int GetChassisParameter(ChassisSafeHandle chassisHandle, ChassisParameter param)
        {
            chassisHandle.ThrowIfNull(nameof(chassisHandle));

            var value = 0;
            wrapper.GetChassisParameter(chassisHandle.DangerousGetHandle(), param, out value).ThrowIfError(ComponentName);
            return value;
        }

        #endregion

        #region Cpu

        public virtual int GetCpuCount()
        {
            wrapper.GetCPUCount(out var count).ThrowIfError(ComponentName);
            return (int)count;
        }

        /// <summary>
        /// Same pattern as OpenChassis, without a platform field, and the returned handle closes
        /// through CloseCpu.
        /// </summary>
        public virtual CpuSafeHandle OpenCpu(int cpuIdx)
        {
            var cpuDescriptor = new CpuDescriptor
            {
                Size = (uint)Marshal.SizeOf<CpuDescriptor>(),
                CpuNumber = (uint)cpuIdx
            };
            var handle = IntPtr.Zero;
            wrapper.OpenCPU(ref cpuDescriptor, out handle).ThrowIfError(ComponentName);

            var cpuHandle = new CpuSafeHandle(this);
            cpuHandle.SetSafeHandle(handle);
            return cpuHandle;
        }

        public virtual void CloseCpu(CpuSafeHandle cpuHandle)
        {
            cpuHandle.ThrowIfNull(nameof(cpuHandle));

            wrapper.CloseCPU(cpuHandle.DangerousGetHandle()).ThrowIfError(ComponentName);
        }

        /// <summary>
        /// Uses the same rule as the chassis check, so a supported CPU parameter that reads zero is
        /// reported as unsupported.
        /// </summary>
        public virtual bool IsCpuParameterSupported(CpuSafeHandle cpuHandle, CpuParameter param)
        {
            cpuHandle.ThrowIfNull(nameof(cpuHandle));

            var isSupported = false;
            wrapper.IsCPUParameterSupported(cpuHandle.DangerousGetHandle(), param, out isSupported).ThrowIfError(ComponentName);
            return isSupported && GetCpuParameter(cpuHandle, param) != 0;
        }

        public virtual int GetCpuParameterMinimum(CpuSafeHandle cpuHandle, CpuParameter param)
        {
            cpuHandle.ThrowIfNull(nameof(cpuHandle));

            var value = 0;
            wrapper.GetCPUParameterMinimum(cpuHandle.DangerousGetHandle(), param, out value).ThrowIfError(ComponentName);
            return value;
        }

        public virtual int GetCpuParameterMaximum(CpuSafeHandle cpuHandle, CpuParameter param)
        {
            cpuHandle.ThrowIfNull(nameof(cpuHandle));

            var value = 0;
            wrapper.GetCPUParameterMaximum(cpuHandle.DangerousGetHandle(), param, out value).ThrowIfError(ComponentName);
            return value;
        }

        public virtual int GetCpuParameter(CpuSafeHandle cpuHandle, CpuParameter param)
        {
            cpuHandle.ThrowIfNull(nameof(cpuHandle));

            var value = 0;
            wrapper.GetCPUParameter(cpuHandle.DangerousGetHandle(), param, out value).ThrowIfError(ComponentName);
            return value;
        }

        #endregion

        #region Gpu

        public virtual int GetNumberGpuPerCard()
        {
            wrapper.GetNumberGPUPerCard(out var gpuCount).ThrowIfError(ComponentName);
            return (int)gpuCount;
        }

        public virtual GpuCardType GetGpuCardType()
        {
            wrapper.GetGPUCardType(out var gpuType).ThrowIfError(ComponentName);
            return gpuType;
        }

        public virtual int GetGpuCount()
        {
            wrapper.GetGPUCount(out var gpuCount).ThrowIfError(ComponentName);
            return (int)gpuCount;
        }

        /// <summary>
        /// Same pattern as OpenChassis, and the returned handle closes through CloseGpu.
        /// </summary>
        public virtual GpuSafeHandle OpenGpu(int gpuIdx)
        {
            var gpuDescriptor = new GpuDescriptor
            {
                Size = (uint)Marshal.SizeOf<GpuDescriptor>(),
                GpuNumber = (uint)gpuIdx
            };
            var handle = IntPtr.Zero;
            wrapper.OpenGPU(ref gpuDescriptor, out handle).ThrowIfError(ComponentName);

            var gpuHandle = new GpuSafeHandle(this);
            gpuHandle.SetSafeHandle(handle);
            return gpuHandle;
        }

        public virtual void CloseGpu(GpuSafeHandle gpuHandle)
        {
            gpuHandle.ThrowIfNull(nameof(gpuHandle));

            wrapper.CloseGPU(gpuHandle.DangerousGetHandle()).ThrowIfError(ComponentName);
        }

        /// <summary>
        /// Uses the same rule as the chassis check, so a supported GPU parameter that reads zero is
        /// reported as unsupported.
        /// </summary>
        public virtual bool IsGpuParameterSupported(GpuSafeHandle gpuHandle, GpuParameter param)
        {
            gpuHandle.ThrowIfNull(nameof(gpuHandle));

            var isSupported = false;
            wrapper.IsGPUParameterSupported(gpuHandle.DangerousGetHandle(), param, out isSupported).ThrowIfError(ComponentName);
            return isSupported && GetGpuParameter(gpuHandle, param) != 0;
        }

        public virtual int GetGpuParameterMinimum(GpuSafeHandle gpuHandle, GpuParameter param)
        {
            gpuHandle.ThrowIfNull(nameof(gpuHandle));

            var value = 0;
            wrapper.GetGPUParameterMinimum(gpuHandle.DangerousGetHandle(), param, out value).ThrowIfError(ComponentName);
            return value;
        }

        public virtual int GetGpuParameterMaximum(GpuSafeHandle gpuHandle, GpuParameter param)
        {
            gpuHandle.ThrowIfNull(nameof(gpuHandle));

            var value = 0;
            wrapper.GetGPUParameterMaximum(gpuHandle.DangerousGetHandle(), param, out value).ThrowIfError(ComponentName);
            return value;
        }

        public virtual int GetGpuParameter(GpuSafeHandle gpuHandle, GpuParameter param)
        {
            gpuHandle.ThrowIfNull(nameof(gpuHandle));

            var value = 0;
            wrapper.GetGPUParameter(gpuHandle.DangerousGetHandle(), param, out value).ThrowIfError(ComponentName);
            return value;
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Pairs paramArray[i] with callbackArray[i]. A length mismatch throws ArgumentException
        /// before any delegate is kept or registered.
        /// </summary>
        public virtual void RegisterChassisStatusCB(ChassisSafeHandle chassisHandle, ChassisParameter[] paramArray, ChassisStatusUpdatedDelegate[] callbackArray)
        {
            chassisHandle.ThrowIfNull(nameof(chassisHandle));
            paramArray.ThrowIfNull(nameof(paramArray));
            callbackArray.ThrowIfNull(nameof(callbackArray));

            if (paramArray.Length != callbackArray.Length)
            {
                throw new ArgumentException("The parameter array and callback array must be of the same lengths");
            }
            // Each delegate gets a GCHandle stored on the chassis handle, so the garbage collector
            // cannot collect it while native code holds its function pointer. The chassis handle
            // frees these only after the native chassis is closed.
            chassisHandle.PinnedDelegateHandles.AddRange(callbackArray.Select(GCHandle.Alloc));
            var callbackPtrs = callbackArray.Select(Marshal.GetFunctionPointerForDelegate).ToArray();

            // If native registration fails, the GCHandles added above remain in the list until the
            // chassis handle is disposed.
            wrapper.RegisterChassisStatusCB(chassisHandle.DangerousGetHandle(), (uint)callbackArray.Length, paramArray, callbackPtrs).ThrowIfError(ComponentName);
        }

        /// <summary>
        /// Same steps as RegisterChassisStatusCB, with the GCHandles kept on the CPU handle and
        /// released when it is disposed.
        /// </summary>
        public virtual void RegisterCpuStatusCB(CpuSafeHandle cpuHandle, CpuParameter[] paramArray, CpuStatusUpdatedDelegate[] callbackArray)
        {
            cpuHandle.ThrowIfNull(nameof(cpuHandle));
            paramArray.ThrowIfNull(nameof(paramArray));
            callbackArray.ThrowIfNull(nameof(callbackArray));

            if (paramArray.Length != callbackArray.Length)
            {
                throw new ArgumentException("The parameter array and callback array must be of the same lengths");
            }
            cpuHandle.PinnedDelegateHandles.AddRange(callbackArray.Select(GCHandle.Alloc));
            var callbackPtrs = callbackArray.Select(Marshal.GetFunctionPointerForDelegate).ToArray();

            wrapper.RegisterCPUStatusCB(cpuHandle.DangerousGetHandle(), (uint)callbackArray.Length, paramArray, callbackPtrs).ThrowIfError(ComponentName);
        }

        /// <summary>
        /// Same steps as RegisterChassisStatusCB, with the GCHandles kept on the GPU handle and
        /// released when it is disposed.
        /// </summary>
        public virtual void RegisterGpuStatusCB(GpuSafeHandle gpuHandle, GpuParameter[] paramArray, GpuStatusUpdatedDelegate[] callbackArray)
        {
            gpuHandle.ThrowIfNull(nameof(gpuHandle));
            paramArray.ThrowIfNull(nameof(paramArray));
            callbackArray.ThrowIfNull(nameof(callbackArray));

            if (paramArray.Length != callbackArray.Length)
            {
                throw new ArgumentException("The parameter array and callback array must be of the same lengths");
            }
            gpuHandle.PinnedDelegateHandles.AddRange(callbackArray.Select(GCHandle.Alloc));
            var callbackPtrs = callbackArray.Select(Marshal.GetFunctionPointerForDelegate).ToArray();

            wrapper.RegisterGPUStatusCB(gpuHandle.DangerousGetHandle(), (uint)callbackArray.Length, paramArray, callbackPtrs).ThrowIfError(ComponentName);
        }

        #endregion

        #region Accelerators

        public virtual int GetVisionCount()
        {
            wrapper.GetVisionCount(out var visionCount).ThrowIfError(ComponentName);
            return (int)visionCount;
        }

        /// <summary>
        /// The index is cast to uint without a check, so a negative index such as -1 reaches native
        /// code as 4294967295.
        /// </summary>
        public virtual int GetVisionParameter(int deviceIdx, VisionParameter param)
        {
            wrapper.GetVisionParameter((uint)deviceIdx, param, out var value).ThrowIfError(ComponentName);
            return value;
        }

        /// <summary>
        /// The builder's 255-character capacity is passed as the buffer size, native code fills the
        /// builder through marshalling, and ToString returns the text it wrote.
        /// </summary>
        public virtual string GetVisionName(int deviceIdx)
        {
            var name = new StringBuilder(255);
            wrapper.GetVisionName((uint) deviceIdx, (uint) name.Capacity, name).ThrowIfError(ComponentName);
            return name.ToString();
        }

        public virtual int GetSqxCount()
        {
            wrapper.GetSQXCount(out var sqxCount).ThrowIfError(ComponentName);
            return (int)sqxCount;
        }

        public virtual int GetSqxParameter(int deviceIdx, SqxParameter param)
        {
            wrapper.GetSQXParameter((uint)deviceIdx, param, out var value).ThrowIfError(ComponentName);
            return value;
        }

        /// <summary>
        /// Uses the same fixed 255-character buffer as GetVisionName.
        /// </summary>
        public virtual string GetSqxName(int deviceIdx)
        {
            var name = new StringBuilder(255);
            wrapper.GetSQXName((uint)deviceIdx, (uint)name.Capacity, name).ThrowIfError(ComponentName);
            return name.ToString();
        }

        #endregion

        #region Watchdog

        /// <summary>
        /// The native timeout is unsigned and is narrowed to int with an unchecked cast, and the
        /// status flag is passed straight through.
        /// </summary>
        public virtual void GetWatchdogDefaults(out bool status, out int timeout)
        {
            wrapper.GetWatchdogDefaults(out status, out var timeoutInt).ThrowIfError(ComponentName);
            timeout = (int)timeoutInt;
        }

        public virtual void GetWatchdogStatus(out bool status, out int timeout)
        {
            wrapper.GetWatchdogStatus(out status, out var timeoutInt).ThrowIfError(ComponentName);
            timeout = (int)timeoutInt;
        }

        /// <summary>
        /// A negative timeout is cast to uint without a check, so -1 reaches native code as
        /// 4294967295.
        /// </summary>
        public virtual void SetWatchdogStatus(bool status, int timeout)
            => wrapper.SetWatchdogStatus(status, (uint)timeout).ThrowIfError(ComponentName);

        #endregion

        #region PSU

        /// <summary>
        /// Callers must handle null, which is returned when the temperature, every voltage
        /// truncated to int, and RPSUStatus are all zero.
        /// </summary>
        public virtual ChassisPsuInformation GetChassisPsuInformation(ChassisSafeHandle chassisHandle)
        {
            chassisHandle.ThrowIfNull(nameof(chassisHandle));

            wrapper.GetChassisPSUInformation(chassisHandle.DangerousGetHandle(), out var psuInfo).ThrowIfError(ComponentName);

            // Voltages are truncated before the zero test, so a reading of 0.6 counts as zero
            // here.
            if (psuInfo.Temperature == 0 &&
                psuInfo.Voltage.All(x => (int)x == 0) &&
                psuInfo.RPSUStatus == 0)
            {
                return null;
            }
            return new ChassisPsuInformation(psuInfo);
        }

        #endregion

        #region EPROM

        /// <summary>
        /// The struct is passed by ref, so Size and the 8-character revision buffer are set before
        /// the native call fills the rest.
        /// </summary>
        public virtual ChassisEPROMInformation GetChassisEEPROMInformation(ChassisSafeHandle chassisHandle)
        {
            chassisHandle.ThrowIfNull(nameof(chassisHandle));

            var epromInfo = new BackplaneEPROMInformation
            {
                Size = (ushort)Marshal.SizeOf<BackplaneEPROMInformation>(),
                PlxRomRevision = new char[8]
            };
            wrapper.GetChassisEEPROMInformation(chassisHandle.DangerousGetHandle(), ref epromInfo).ThrowIfError(ComponentName);

            // When the fan connection, fan type, both RPM limits and default PWM are all zero, the
            // EPROM is treated as absent and null is returned. MinPwm and the ROM revision play no
            // part in this test.
            if (epromInfo.FanConnection == 0 && epromInfo.FanType == 0 &&
                epromInfo.MaxRpm == 0 && epromInfo.MinRpm == 0 &&
                epromInfo.DefaultPwm == 0)
            {
                return null;
            }
            return new ChassisEPROMInformation(epromInfo);
        }

        #endregion

        #endregion

        #region IDisposable Implementation

        /// <inheritdoc />
        public void Dispose()
        {
            // GC.SuppressFinalize is not called, so the finalizer still runs later and returns at
            // once because of the disposed flag.
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            // Free is skipped when Load never succeeded. A non-zero status from Free throws before
            // disposed is set.
            if (IsLibraryLoaded)
            {
                wrapper.Free(LibraryHandle.DangerousGetHandle()).ThrowIfError(ComponentName);
            }
            disposed = true;
        }

        #endregion
    }
}
