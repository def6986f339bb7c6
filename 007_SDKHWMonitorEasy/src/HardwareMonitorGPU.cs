/*
 * Wraps one GPU, found by index, as a parameter source with six readings, including the PCI card
 * index, the card handle and the card model. Readings that exist get OnStatusUpdated registered as
 * their status callback. The support check has a special case for the INVALID_INDEX error. Value
 * errors are traced and rethrown, and minimum and maximum errors fall back to the int range
 * limits. GetLocation decodes the card handle reading into a PCI bus, device and function.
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

	public class HardwareMonitorGPU : BaseHardwareMonitorComponent<GpuParameter>, IHardwareMonitorGPU
	{
		#region Constructors

		public HardwareMonitorGPU(IHardwareMonitor hardwareMonitor, HardwareMonitorManaged hwmonitorApi, int gpuId,
			IHardwareMonitorParameterFactory factory)
			: base(hardwareMonitor)
		{
			ValueGuards.ThrowIfNull( hwmonitorApi, "HWMonitorAPI" );
			ValueGuards.ThrowIfNull( factory, "factory" );

			HWMonitorAPI = hwmonitorApi;
			// The handle must be open before the factory calls below, since their support checks
			// query the API through it.
			gpuHandle = hwmonitorApi.OpenGpu( gpuId );

			Index = gpuId;

			Temperature = factory.CreateParameter( this, GpuParameter.GPU_TEMPERATURE );
			FanSpeed = factory.CreateParameter( this, GpuParameter.GPU_FAN_SPEED );
			CoreVoltage = factory.CreateParameter( this, GpuParameter.GPU_CORE_VOLTAGE );
			// With INVALID_INDEX from the support check, this reading and CardHandle are still
			// created, while the other four become null.
			CardIndex = factory.CreateParameter( this, GpuParameter.GPU_PCI_CARD_INDEX );
			CardHandle = factory.CreateParameter( this, GpuParameter.GPU_PCI_CARD_HANDLE );
			CardModel = factory.CreateParameter( this, GpuParameter.GPU_CARD_MODEL );

			var watched = WatchedParameters( Temperature, FanSpeed, CoreVoltage, CardIndex, CardHandle, CardModel );
			// One delegate per watched parameter, aligned with the filtered array by position.
			hwmonitorApi.RegisterGpuStatusCB( gpuHandle, watched, Array.ConvertAll( watched, _ => new GpuStatusUpdatedDelegate( OnStatusUpdated ) ) );
		}

		#endregion // Constructors

		#region Properties

		public int Index { get; }
		public HardwareMonitorManaged HWMonitorAPI { get; }
		public IHardwareMonitorParameter<GpuParameter> Temperature { get; }
		public IHardwareMonitorParameter<GpuParameter> FanSpeed { get; }
		public IHardwareMonitorParameter<GpuParameter> CoreVoltage { get; }
		public IHardwareMonitorParameter<GpuParameter> CardIndex { get; }
		public IHardwareMonitorParameter<GpuParameter> CardHandle { get; }
		public IHardwareMonitorParameter<GpuParameter> CardModel { get; }

		#endregion // Properties

		#region Overrides of BaseHardwareMonitorComponent<GpuParameter>

		public override bool IsParameterSupported(GpuParameter param)
		{
			try
			{
				// An error from the value read or from the API check lands in the handler below.
				return GetParameterValue( param ) != 0 ||
				       HWMonitorAPI.IsGpuParameterSupported( gpuHandle, param );
			}
			catch(HardwareMonitorException HME)
			{
				// On INVALID_INDEX, card index and card handle still count as supported
				// and every other parameter as unsupported. Any other error is rethrown.
				Trace.WriteLine( $"HardwareMonitorGPU::IsParameterSupported - HWMonitor returned error: {HME.ErrorCode}" );

				//  MONITORPARAM_GPU_CARD_INDEX    = 3,
				//  MONITORPARAM_GPU_CARD_HANDLE   = 4

				if(HME.ErrorCode == (int)HWMonitorErrorCode.INVALID_INDEX)
					return param == GpuParameter.GPU_PCI_CARD_INDEX ||
					       param == GpuParameter.GPU_PCI_CARD_HANDLE;

				// Every error other than INVALID_INDEX propagates, and the factory then leaves
				// that reading null.
				throw;
			}
		}


		public override int GetParameterValue(GpuParameter param)
		{
			try
			{
				return HWMonitorAPI.GetGpuParameter( gpuHandle, param );
			}
			catch(HardwareMonitorException HME)
			{
				Trace.WriteLine( $"HardwareMonitorGPU::GetParameterValue - HWMonitor returned error: {HME.ErrorCode}" );
				throw;
			}
		}


		public override int GetParameterMaxValue(GpuParameter param)
		{
			try
			{
				return HWMonitorAPI.GetGpuParameterMaximum( gpuHandle, param );
			}
			catch(HardwareMonitorException HME)
			{
				Trace.WriteLine( $"HardwareMonitorGPU::GetParameterMaxValue - HWMonitor returned error: {HME.ErrorCode}" );
				// A failed maximum becomes int.MaxValue, which lets a reading admitted through the
				// INVALID_INDEX case still be constructed.
				return int.MaxValue;
			}
		}


		public override int GetParameterMinValue(GpuParameter param)
		{
			try
			{
				return HWMonitorAPI.GetGpuParameterMinimum( gpuHandle, param );
			}
			catch(HardwareMonitorException HME)
			{
				Trace.WriteLine( $"HardwareMonitorGPU::GetParameterMinValue - HWMonitor returned error: {HME.ErrorCode}" );
				// A failed minimum becomes int.MinValue, for the same reason.
				return int.MinValue;
			}
		}

		protected override void Dispose(bool isDisposing)
		{
			if (IsDisposed)
				return;

			// Reached from the finalizer as well, because the base finalizer calls this override.
			if (!gpuHandle.IsInvalid)
			{
				gpuHandle.Dispose();
				gpuHandle.SetHandleAsInvalid();
			}

			base.Dispose( isDisposing );
		}

		#endregion // Overrides of BaseHardwareMonitorComponent<GpuParameter>

		public HardwareMonitorPCILocation GetLocation()
		{
			// Without a card handle reading, every part of the location is unknown. Current is read
			// live on each of these three lines.
			if( CardHandle == null )
				return new HardwareMonitorPCILocation();

			// Only the low 16 bits are used: bus is bits 8 to 15, device bits 3 to 7, function
			// bits 0 to 2; for 0x1A2B this gives bus 26, device 5, function 3. An exception from
			// any of the three reads propagates.
			int bus = ( CardHandle.Current & 0xFFFF ) >> 8;
			int device = ( ( CardHandle.Current & 0xFFFF ) >> 3 ) & 0x1F;
			int function = CardHandle.Current & 0xFFFF & 0x7;

			return new HardwareMonitorPCILocation( bus, device, function );
		}

		#region Fields

		private readonly GpuSafeHandle gpuHandle;

		#endregion // Fields
	}
}
