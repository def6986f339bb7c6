namespace SDK.HWMonitorEasy
{
	#region Imports

	using System.ComponentModel;
	using SDK.Shared;
	using SDK.HWMonitorManaged;
	using Trace = System.Diagnostics.Trace;

#endregion // Imports

	/// <summary>
	/// Binds one parameter to its source. Minimum and Maximum are read once at construction.
	/// Current queries the device on every access and may throw; a change reported by the source
	/// raises PropertyChanged for Current.
	/// </summary>
	public class HardwareMonitorParameter<ParamT> : IHardwareMonitorParameter<ParamT>
	{
		public HardwareMonitorParameter(IHardwareMonitorParameterSource<ParamT> source, ParamT param)
		{
			this.source = source;
			Parameter = param;
			Minimum = source.GetParameterMinValue( param );
			Maximum = source.GetParameterMaxValue( param );
			// The source reports each change of its readings; this one's is a change of Current.
			source.ParameterChanged += ( sender, args ) =>
			{
				if( Equals( args.Parameter, Parameter ) )
					PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( nameof( Current ) ) );
			};
		}

		#region IHardwareMonitorParameter<ParamT> Members

		public ParamT Parameter { get; }
		public int Current => source.GetParameterValue( Parameter );

		public int Minimum { get; }
		public int Maximum { get; }

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion // IHardwareMonitorParameter<ParamT> Members

		#region Fields

		private readonly IHardwareMonitorParameterSource<ParamT> source;

		#endregion // Fields
	}
}
