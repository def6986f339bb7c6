/*
 * Wraps one chassis, found by index and platform, as a parameter source. The constructor opens the
 * native handle and reads the PSU information, then the EEPROM information. After that it builds
 * the fan, temperature and voltage readings through the factory and registers OnStatusUpdated for
 * each one that exists. Queries by handle follow the same rules as the other components: value and
 * support errors are traced and rethrown, while minimum and maximum errors fall back to the int
 * range limits. Dispose closes the handle and then lets the base mark the object disposed.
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

	public class HardwareMonitorChassis : BaseHardwareMonitorComponent<ChassisParameter>, IHardwareMonitorChassis
	{
		#region Constructors

		public HardwareMonitorChassis(IHardwareMonitor hardwareMonitor, HardwareMonitorManaged hwmonitorApi,
			SupportedPlatform platform, int chassisId, IHardwareMonitorParameterFactory factory)
			: base(hardwareMonitor)
		{
			ValueGuards.ThrowIfNull( hwmonitorApi, "HWMonitorAPI" );
			ValueGuards.ThrowIfNull( factory, "factory" );

			HWMonitorAPI = hwmonitorApi;
			// The platform comes from the monitor's Platform property, read during Initialize.
			chassisHandle = hwmonitorApi.OpenChassis( chassisId, platform );

			Index = chassisId;

			// This call is not guarded, so an error here propagates out of the constructor and no
			// chassis object is created.
			PSUInformation = hwmonitorApi.GetChassisPsuInformation( chassisHandle );

			try
			{
				// EEPROM data is optional: on an error it is only traced, and EPROMInformation
				// keeps its default of null.
				EPROMInformation = hwmonitorApi.GetChassisEEPROMInformation( chassisHandle );
			}
			catch(HardwareMonitorException HME)
			{
				Trace.WriteLine( $"hwmonitorApi::GetChassisEEPROMInformation - HWMonitor returned error: {HME.ErrorCode}" );
			}

			// Each of the eighteen readings below is null when its parameter is unsupported or the
			// support check throws.
			FanspeedLeft = factory.CreateParameter( this, ChassisParameter.FAN_LEFT );
			FanspeedMiddle = factory.CreateParameter( this, ChassisParameter.FAN_MIDDLE );
			FanspeedRight = factory.CreateParameter( this, ChassisParameter.FAN_RIGHT );

			TemperatureLeft = factory.CreateParameter( this, ChassisParameter.TEMP_LEFT );
			TemperatureMiddle = factory.CreateParameter( this, ChassisParameter.TEMP_MIDDLE );
			TemperatureRight = factory.CreateParameter( this, ChassisParameter.TEMP_RIGHT );

			SBCTemperature = factory.CreateParameter( this, ChassisParameter.TEMP_SBC );

			Voltage3VSB = factory.CreateParameter( this, ChassisParameter.VOLTAGE_3VSB );
			VoltageAVCC = factory.CreateParameter( this, ChassisParameter.VOLTAGE_AVCC );
			VoltageBattery = factory.CreateParameter( this, ChassisParameter.VOLTAGE_BATTERY );
			VoltageCore1 = factory.CreateParameter( this, ChassisParameter.VOLTAGE_CORE_1 );
			VoltageCore2 = factory.CreateParameter( this, ChassisParameter.VOLTAGE_CORE_2 );
			VoltageMinus12 = factory.CreateParameter( this, ChassisParameter.VOLTAGE_MINUS12 );
			VoltageMinus5 = factory.CreateParameter( this, ChassisParameter.VOLTAGE_MINUS5 );
			VoltagePlus12 = factory.CreateParameter( this, ChassisParameter.VOLTAGE_PLUS12 );
			VoltagePlus3_3 = factory.CreateParameter( this, ChassisParameter.VOLTAGE_PLUS3_3 );
			VoltagePlus5 = factory.CreateParameter( this, ChassisParameter.VOLTAGE_PLUS5 );
			VoltageVTT = factory.CreateParameter( this, ChassisParameter.VOLTAGE_VTT );

			// Only non-null readings end up in this array, so its length can be anything from zero
			// to eighteen.
			var watched = WatchedParameters( FanspeedLeft, FanspeedMiddle, FanspeedRight, TemperatureLeft, TemperatureMiddle,
				TemperatureRight, SBCTemperature, Voltage3VSB, VoltageAVCC, VoltageBattery, VoltageCore1, VoltageCore2,
				VoltageMinus12, VoltageMinus5, VoltagePlus12, VoltagePlus3_3, VoltagePlus5, VoltageVTT );
			// The delegate array is built from the filtered array, so each watched parameter is
			// paired with exactly one callback delegate.
			hwmonitorApi.RegisterChassisStatusCB( chassisHandle, watched, Array.ConvertAll( watched, _ => new ChassisStatusUpdatedDelegate( OnStatusUpdated ) ) );
		}

		#endregion // Constructors

		#region Properties

		public int Index { get; }
		public HardwareMonitorManaged HWMonitorAPI { get; }
		public ChassisPsuInformation PSUInformation { get; }
		public ChassisEPROMInformation EPROMInformation { get; }

		public IHardwareMonitorParameter<ChassisParameter> FanspeedLeft { get; }
		public IHardwareMonitorParameter<ChassisParameter> FanspeedMiddle { get; }
		public IHardwareMonitorParameter<ChassisParameter> FanspeedRight { get; }

		public IHardwareMonitorParameter<ChassisParameter> TemperatureLeft { get; }
		public IHardwareMonitorParameter<ChassisParameter> TemperatureMiddle { get; }
		public IHardwareMonitorParameter<ChassisParameter> TemperatureRight { get; }

		public IHardwareMonitorParameter<ChassisParameter> SBCTemperature { get; }

		public IHardwareMonitorParameter<ChassisParameter> Voltage3VSB { get; }
		public IHardwareMonitorParameter<ChassisParameter> VoltageAVCC { get; }
		public IHardwareMonitorParameter<ChassisParameter> VoltageBattery { get; }
		public IHardwareMonitorParameter<ChassisParameter> VoltageCore1 { get; }
		public IHardwareMonitorParameter<ChassisParameter> VoltageCore2 { get; }
		public IHardwareMonitorParameter<ChassisParameter> VoltageMinus12 { get; }
		public IHardwareMonitorParameter<ChassisParameter> VoltageMinus5 { get; }
		public IHardwareMonitorParameter<ChassisParameter> VoltagePlus12 { get; }
		public IHardwareMonitorParameter<ChassisParameter> VoltagePlus3_3 { get; }
		public IHardwareMonitorParameter<ChassisParameter> VoltagePlus5 { get; }
		public IHardwareMonitorParameter<ChassisParameter> VoltageVTT { get; }

		#endregion // Properties

		#region Overrides of BaseHardwareMonitorComponent<ChassisParameter>

		public override bool IsParameterSupported(ChassisParameter param)
		{
			try
			{
				// A nonzero reading means supported without asking the API; a zero reading defers
				// to the API, and an error from either call is traced and rethrown to the factory,
				// which then leaves that reading null.
				return GetParameterValue( param ) != 0 ||
				       HWMonitorAPI.IsChassisParameterSupported( chassisHandle, param );
			}
			catch(HardwareMonitorException HME)
			{
				Trace.WriteLine( $"HardwareMonitorChassis::IsChassisParameterSupported - HWMonitor returned error: {HME.ErrorCode}" );
				throw;
			}
		}


		public override int GetParameterValue(ChassisParameter param)
		{
			try
			{
				return HWMonitorAPI.GetChassisParameter( chassisHandle, param );
			}
			catch(HardwareMonitorException HME)
			{
				Trace.WriteLine( $"HardwareMonitorChassis::GetParameterValue - HWMonitor returned error: {HME.ErrorCode}" );
				// Rethrown so that Current on a reading surfaces the native error to its caller.
				throw;
			}
		}


		public override int GetParameterMaxValue(ChassisParameter param)
		{
			try
			{
				return HWMonitorAPI.GetChassisParameterMaximum( chassisHandle, param );
			}
			catch(HardwareMonitorException HME)
			{
				Trace.WriteLine( $"HardwareMonitorChassis::GetParameterMaxValue - HWMonitor returned error: {HME.ErrorCode}" );
				// A failed maximum becomes int.MaxValue, giving the reading an unbounded upper
				// limit instead of failing its construction.
				return int.MaxValue;
			}
		}


		public override int GetParameterMinValue(ChassisParameter param)
		{
			try
			{
				return HWMonitorAPI.GetChassisParameterMinimum( chassisHandle, param );
			}
			catch(HardwareMonitorException HME)
			{
				Trace.WriteLine( $"HardwareMonitorChassis::GetParameterMinValue - HWMonitor returned error: {HME.ErrorCode}" );
				// A failed minimum becomes int.MinValue, for the same reason as above.
				return int.MinValue;
			}
		}

		protected override void Dispose(bool isDisposing)
		{
			if (IsDisposed)
				return;

			// Because the base finalizer dispatches to this override, the handle is also closed
			// when the object is finalized without Dispose.
			if (!chassisHandle.IsInvalid)
			{
				chassisHandle.Dispose();
				chassisHandle.SetHandleAsInvalid();
			}

			base.Dispose( isDisposing );
		}

		#endregion // Overrides of BaseHardwareMonitorComponent<ChassisParameter>

		#region Fields

		/// <summary>
		/// Opened in the constructor and owned by this object until Dispose closes it.
		/// </summary>
		private readonly ChassisSafeHandle chassisHandle;

		#endregion // Fields
	}
}
