using System;

namespace SDK.Shared.Rgb
{
    /// <summary>
    /// The callbacks that the capture driver calls, from its own thread, for an open input
    /// (rgbHandle). Each gets back the userData it was registered with.
    /// </summary>
    public class CaptureDelegates
    {
        public delegate void RgbFrameCaptureCallBack(IntPtr window, IntPtr rgbHandle, IntPtr bitmapInfo, IntPtr bitmapBits, IntPtr userData);

        /// <summary>
        /// frameData points to an RgbFrameData: the frame's BITMAPINFOHEADER, its bits and time stamp.
        /// </summary>
        public delegate void RgbFrameCaptureCallBackEx(IntPtr rgbHandle, IntPtr frameData, IntPtr userData);

        public delegate void RgbModeChangeCallBack(IntPtr rgbHandle, ref RgbNativeModeChangedInfo modeChangedInfo, IntPtr userData);

        public delegate void RgbNoSignalCallBack(IntPtr rgbHandle, IntPtr userData);

        public delegate void RgbDrawNoSignalCallBack(IntPtr rgbHandle, IntPtr deviceContext, IntPtr userData);

        public delegate void RgbInvalidSignalCallBack(IntPtr rgbHandle, uint horizontalClock, uint verticalClock, IntPtr userData);

        public delegate void RgbDrawInvalidSignalCallBack(IntPtr rgbHandle, IntPtr deviceContext, uint horizontalClock, uint verticalClock, IntPtr userData);

        public delegate void RgbErrorCallback(IntPtr rgbHandle, uint errorCode, IntPtr userData);

        /// <summary>
        /// valueChangedInfo points to the values that the driver changed by itself: one
        /// SignedValue or UnsignedValue record (a changed flag, then the value) for each of
        /// horizontal position, horizontal scale, vertical position, capture width and capture height.
        /// </summary>
        public delegate void RgbValueChangedCallBack(IntPtr rgbHandle, IntPtr valueChangedInfo, IntPtr userData);
    }
}
