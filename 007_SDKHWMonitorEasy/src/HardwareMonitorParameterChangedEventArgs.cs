/*
 * Carries which parameter changed and the new value the native status callback reported for it.
 */
namespace SDK.HWMonitorEasy
{
	#region Imports

	using System;

#endregion // Imports

	public class HardwareMonitorParameterChangedEventArgs<ParamT> : EventArgs
	{
		public HardwareMonitorParameterChangedEventArgs(ParamT param, int newValue)
		{
			Parameter = param;
			NewValue = newValue;
		}

		public ParamT Parameter { get; private set; }
		public int NewValue { get; private set; }
	}
}
