using System.Runtime.InteropServices;

namespace SDK.Shared.Rgb
{
    /// <summary>
    /// Information on a capture input; Size is set by the caller to the structure's size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RgbInputInfo
    {
        public uint Size;
    }

    /// <summary>
    /// The mode of an open input's signal. RefreshRate is in thousandths of a hertz, LineRate in
    /// hertz; SignalType is the driver's raw code of the signal within the DVI or analogue kind.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RgbNativeModeInfo
    {
        public uint Size;
        public CaptureState State;
        public uint RefreshRate;
        public uint LineRate;
        public uint TotalNumberOfLines;
        public bool Interlaced;
        public bool Dvi;
        public int SignalType;
    }

    /// <summary>
    /// The new mode that the mode-change callback reports, in the units of RgbNativeModeInfo.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RgbNativeModeChangedInfo
    {
        public uint RefreshRate;
        public uint LineRate;
        public uint TotalNumberOfLines;
        public bool Interlaced;
        public bool Dvi;
        public int SignalType;
    }
}
