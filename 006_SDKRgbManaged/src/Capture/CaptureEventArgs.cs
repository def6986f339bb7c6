/*
 * Carries the handle, optional input number and input state passed with a capture event; the
 * constructor rejects a null handle and stores the other two values as given.
 */
using System;
using SDK.Shared;

namespace SDK.RgbManaged.Capture
{
	/// <summary>
	/// Args returned by <see cref="RgbManagedCapture.CaptureEvent"/> event.
	/// </summary>
	public class CaptureEventArgs : EventArgs
	{
		public CaptureEventArgs(SdkSafeHandle safeHandle, int? inputNumber, InputState state)
		{
			if (safeHandle == null)
			{
				throw new ArgumentNullException("safeHandle"); 
			}

			Handle = safeHandle;
			InputNumber = inputNumber;
			State = state;
		}

		public SdkSafeHandle Handle { get; set; }

		public int? InputNumber { get; set; }

		public InputState State { get; set; }
	}
}
