using System;

namespace SDK.RgbManaged.Capture
{
	/// <summary>
	/// Args returned by <see cref="RgbManagedCapture.ModeChangeEvent"/> event.
	/// </summary>
	public class ModeChangeEventArgs : EventArgs
	{
		/// <summary>
		/// The info is stored unchecked, so a null value is accepted.
		/// </summary>
		public ModeChangeEventArgs(ModeInfo info)
		{
			Info = info;
		}

		public ModeInfo Info { get; set; }
	}
}
