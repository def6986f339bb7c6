/*
 * Wraps one CPU, found by index, as a parameter source. The constructor opens its native handle
 * and builds temperature, fan speed and core voltage readings through the factory. It then
 * registers OnStatusUpdated for each reading that exists, so native changes arrive as
 * ParameterChanged. Value and support queries go to the API by handle; their errors are traced and
 * rethrown. Minimum and maximum queries instead trace the error and fall back to the int range
 * limits. Dispose closes the handle and then lets the base mark the object disposed.
 */
namespace SDK.HWMonitorEasy
{
	#region Imports

	using System;
	using SDK.HWMonitorManaged;
	using SDK.HWMonitorManaged.Native;
	using SDK.Shared;
	using Trace = System.Diagnostics.Trace;

#endregion // Imports

	public class HardwareMonitorCPU : BaseHardwareMonitorComponent<CpuParameter>, IHardwareMonitorCPU
	{
		#region Constructors

		public HardwareMonitorCPU(IHardwareMonitor hardwareMonitor, HardwareMonitorManaged hwmonitorApi, int cpuId,
			IHardwareMonitorParameterFactory factory)
			: base(hardwareMonitor)
		{
			// Both checks run before any native handle is opened.
			ValueGuards.ThrowIfNull( hwmonitorApi, "HWMonitorAPI" );
			ValueGuards.ThrowIfNull( factory, "factory" );

			HWMonitorAPI = hwmonitorApi;
			cpuHandle = hwmonitorApi.OpenCpu( cpuId );

			Index = cpuId;
			// Each reading is null when the factory finds the parameter unsupported or its support
			// check throws.
			Temperature = factory.CreateParameter( this, CpuParameter.CPU_TEMPERATURE );
			FanSpeed = factory.CreateParameter( this, CpuParameter.CPU_FAN_SPEED );
			CoreVoltage = factory.CreateParameter( this, CpuParameter.CPU_CORE_VOLTAGE );

			var watched = WatchedParameters( Temperature, FanSpeed, CoreVoltage );
			// One delegate is built per watched parameter so the two arrays line up by position;
			// with FanSpeed null, both hold two entries.
			hwmonitorApi.RegisterCpuStatusCB( cpuHandle, watched, Array.ConvertAll( watched, _ => new CpuStatusUpdatedDelegate( OnStatusUpdated ) ) );
		}

		#endregion // Constructors

		#region Properties

		public int Index { get; }
		public HardwareMonitorManaged HWMonitorAPI { get; }
		public IHardwareMonitorParameter<CpuParameter> Temperature { get; }
		public IHardwareMonitorParameter<CpuParameter> FanSpeed { get; }
		public IHardwareMonitorParameter<CpuParameter> CoreVoltage { get; }

		#endregion // Properties

		#region Overrides of BaseHardwareMonitorComponent<CpuParameter>

		public override bool IsParameterSupported(CpuParameter param)
		{
			try
			{
				// A nonzero current reading counts as supported without asking the API; only a
				// zero reading falls through to the API's own check, and an error from either is
				// traced below and rethrown.
				return GetParameterValue( param ) != 0 ||
				       HWMonitorAPI.IsCpuParameterSupported( cpuHandle, param );
			}
			catch(HardwareMonitorException HME)
			{
				Trace.WriteLine( $"HardwareMonitorCPU::IsParameterSupported - HWMonitor returned error: {HME.ErrorCode}" );
				throw;
			}
		}


		public override int GetParameterValue(CpuParameter param)
		{
			try
			{
				return HWMonitorAPI.GetCpuParameter( cpuHandle, param );
			}
			catch(HardwareMonitorException HME)
			{
				Trace.WriteLine( $"HardwareMonitorCPU::GetParameterValue - HWMonitor returned error: {HME.ErrorCode}" );
				throw;
			}
		}


		public override int GetParameterMaxValue(CpuParameter param)
		{
			try
			{
				return HWMonitorAPI.GetCpuParameterMaximum( cpuHandle, param );
			}
			catch(HardwareMonitorException HME)
			{
				Trace.WriteLine( $"HardwareMonitorCPU::GetParameterMaxValue - HWMonitor returned error: {HME.ErrorCode}" );
				// A failed maximum becomes int.MaxValue instead of an exception, so a reading can
				// still be built with an unbounded upper limit.
				return int.MaxValue;
			}
		}


		public override int GetParameterMinValue(CpuParameter param)
		{
			try
			{
				return HWMonitorAPI.GetCpuParameterMinimum( cpuHandle, param );
			}
			catch(HardwareMonitorException HME)
			{
				Trace.WriteLine( $"HardwareMonitorCPU::GetParameterMinValue - HWMonitor returned error: {HME.ErrorCode}" );
				// Likewise a failed minimum becomes int.MinValue.
				return int.MinValue;
			}
		}

		protected override void Dispose(bool isDisposing)
		{
			if (IsDisposed)
				return;

			// The base finalizer calls this override too, so the handle is closed on both the
			// explicit and the finalizer path.
			if (!cpuHandle.IsInvalid)
			{
				cpuHandle.Dispose();
				cpuHandle.SetHandleAsInvalid();
			}

			base.Dispose( isDisposing );
		}

		#endregion // Overrides of BaseHardwareMonitorComponent<CpuParameter>

		#region Fields

		private readonly CpuSafeHandle cpuHandle;

		#endregion // Fields
	}
}
