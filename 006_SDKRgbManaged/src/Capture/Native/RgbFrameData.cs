/*
 * Per-frame record of its size, bitmap header and pixel pointers, frame flags, timestamp and
 * window handle.
 */
using System;

namespace SDK.RgbManaged.Capture.Native
{
    public struct RgbFrameData
    {
        public Int32 Size;
        public IntPtr BitmapInfoHeader;
        public IntPtr BitmapBits;
        public Int32 FrameFlags;
        public UInt64 TimeStamp;
        public IntPtr WindowHandle;
    }
}
