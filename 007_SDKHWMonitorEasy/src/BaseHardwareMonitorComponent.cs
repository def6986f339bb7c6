/*
 * Abstract base for one monitored hardware component that answers parameter queries (value,
 * minimum, maximum, support) and raises ParameterChanged when the native layer reports a new
 * value. Derived classes open a native handle and build their readings through a factory. They
 * then collect the readings that exist with WatchedParameters and register OnStatusUpdated as the
 * status callback for them, and that callback forwards into ParameterChanged. Disposal is guarded
 * by IsDisposed, whether it comes from Dispose or the finalizer.
 */
namespace SDK.HWMonitorEasy
{
	#region Imports

	using System;
	using System.Linq;
	using SDK.HWMonitorManaged;

#endregion // Imports

	public abstract class BaseHardwareMonitorComponent<ParamT> : IDisposable, IHardwareMonitorParameterSource<ParamT>
	{
		#region IHardwareMonitorParameterSource<ParamT> Members

		public abstract bool IsParameterSupported(ParamT param);


		public abstract int GetParameterValue(ParamT param);


		public abstract int GetParameterMaxValue(ParamT param);


		public abstract int GetParameterMinValue(ParamT param);

		#endregion // IHardwareMonitorParameterSource<ParamT> Members

		#region Overridables

		protected BaseHardwareMonitorComponent(IHardwareMonitor hardwareMonitor)
		{
			_hardwareMonitor = hardwareMonitor;
		}

		#endregion // Overridables

		#region Events

		public event EventHandler<HardwareMonitorParameterChangedEventArgs<ParamT>> ParameterChanged;

		#endregion // Events

		#region Properties

		public bool IsDisposed { get; private set; }

		#endregion // Properties

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			// After an explicit Dispose the finalizer has nothing left to do.
			GC.SuppressFinalize(this);
		}

		#endregion // IDisposable Members

		#region Methods

		protected void OnParameterChanged(ParamT parameter, int newValue)
		{
			// With no subscribers the null-conditional makes this a no-op.
			ParameterChanged?.Invoke(this, new HardwareMonitorParameterChangedEventArgs<ParamT>(parameter, newValue));
		}

		/// <summary>
		/// The native status callback of a watched reading: raises ParameterChanged with its new
		/// value.
		/// </summary>
		protected HWMonitorErrorCode OnStatusUpdated(IntPtr handle, ParamT parameter, int newValue, IntPtr userData)
		{
			OnParameterChanged(parameter, newValue);
			// The native side is told NO_ERROR for every reported value.
			return HWMonitorErrorCode.NO_ERROR;
		}

		/// <summary>
		/// The parameters of the readings that exist, to watch through the status callback.
		/// </summary>
		protected static ParamT[] WatchedParameters(params IHardwareMonitorParameter<ParamT>[] readings)
		{
			// The factory gives null for unsupported parameters, so those are dropped; three
			// readings with one null give two parameters.
			return readings.Where(reading => reading != null).Select(reading => reading.Parameter).ToArray();
		}

		protected virtual void Dispose(bool isDisposing)
		{
			if (IsDisposed)
				return;

			// Once set, later calls from Dispose or the finalizer return at the check above.
			IsDisposed = true;
		}

		#endregion // Methods

		#region Fields

		private readonly IHardwareMonitor _hardwareMonitor;

		#endregion // Fields

		#region Finalizer

		~BaseHardwareMonitorComponent()
		{
			Dispose(false);
		}

		#endregion // Finalizer
	}
}
