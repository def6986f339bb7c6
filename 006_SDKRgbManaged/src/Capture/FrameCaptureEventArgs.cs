/*
 * Copies one native frame descriptor into managed properties: the constructor rejects a zero
 * pointer, reads the structure once with Marshal.PtrToStructure, and keeps its time stamp, flags
 * and two pointers. Only the pointer values are stored, so the header and bitmap memory they
 * address are not copied here.
 */
using System;
using System.Runtime.InteropServices;
using SDK.RgbManaged.Capture.Native;
using SDK.Shared;

namespace SDK.RgbManaged.Capture
{
	/// <summary>
	/// Args returned by <see cref="RgbManagedCapture.FrameCaptureEvent"/> event.
	/// </summary>
	public class FrameCaptureEventArgs : EventArgs
	{
		public FrameCaptureEventArgs(IntPtr pRgbFrameData)
		{
			if (pRgbFrameData == IntPtr.Zero)
			{
				throw new ArgumentNullException("pRgbFrameData");
			}

			var frameData = (RgbFrameData)Marshal.PtrToStructure(pRgbFrameData, typeof(RgbFrameData));

			BitmapInfo = frameData.BitmapInfoHeader;
			BitmapBits = frameData.BitmapBits;
			FrameFlags = frameData.FrameFlags;
			TimeStamp = frameData.TimeStamp;
		}

		public ulong TimeStamp { get; set; }

		public int FrameFlags { get; set; }

		public IntPtr BitmapInfo { get; set; }

		public IntPtr BitmapBits { get; set; }
	}
}
