/*
 * Builds a reading only when its source reports the parameter supported, and returns null
 * otherwise. A HardwareMonitorException during the check or construction is traced and also gives
 * null.
 */
namespace SDK.HWMonitorEasy
{
	#region Imports

	using SDK.HWMonitorManaged;
	using SDK.Shared;
	using Trace = System.Diagnostics.Trace;

#endregion // Imports

	public class HardwareMonitorParameterFactory : IHardwareMonitorParameterFactory
	{
		#region IHardwareMonitorParameterFactory Members

		public IHardwareMonitorParameter<ParamT> CreateParameter<ParamT>(IHardwareMonitorParameterSource<ParamT> source, ParamT param)
		{
			try
			{
				if(source.IsParameterSupported( param ))
					return new HardwareMonitorParameter<ParamT>( source, param );
			}
			catch(HardwareMonitorException HME)
			{
				Trace.WriteLine( $"HardwareMonitorParameterFactory::CreateParameter<ParamT> - HWMonitor returned error: {HME.ErrorCode}" );
			}

			// Reached when the parameter is unsupported or a HardwareMonitorException was caught;
			// other exception types propagate.
			return null;
		}

		#endregion // IHardwareMonitorParameterFactory Members
	}
}
