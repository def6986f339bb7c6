using System;

namespace SDK.RgbManaged.Capture
{
	/// <summary>
	/// Args returned by <see cref="RgbManagedCapture.NoSignalEvent"/> event.
	/// </summary>
	public class NoSignalEventArgs : EventArgs
	{
	}
}
