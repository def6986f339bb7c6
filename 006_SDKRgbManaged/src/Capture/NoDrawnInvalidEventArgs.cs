/*
 * Carries a device context with horizontal and vertical clock values for a not-drawn
 * invalid-signal event; the constructor refuses a zero context with ArgumentNullException and
 * stores the clocks unchanged.
 */
using System;

namespace SDK.RgbManaged.Capture
{
	/// <summary>
	/// Args returned by <see cref="RgbManagedCapture.NoDrawnInvalidEvent"/> event.
	/// </summary>
	public class NoDrawnInvalidEventArgs : EventArgs
	{
		public NoDrawnInvalidEventArgs(IntPtr deviceContext, uint horClock, uint verClock)
		{
			if (deviceContext == IntPtr.Zero)
			{
				throw new ArgumentNullException("deviceContext");
			}

			DeviceContext = deviceContext;
			HorizontalClock = horClock;
			VerticalClock = verClock;
		}

		public IntPtr DeviceContext { get; set; }

		public uint HorizontalClock { get; set; }

		public uint VerticalClock { get; set; }
	}
}
