using System.Runtime.InteropServices;

namespace SDK.HWMonitorManaged.Native
{
    /// <summary>
    /// Opens a chassis; Size is the descriptor's own size, by which the library checks its version.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ChassisDescriptor
    {
        public uint Size;
        public uint ChassisNumber;
        public SupportedPlatform Platform;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CpuDescriptor
    {
        public uint Size;
        public uint CpuNumber;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct GpuDescriptor
    {
        public uint Size;
        public uint GpuNumber;
    }

    /// <summary>
    /// The chassis power supply: its temperature and the voltages indexed by ChassisPsuParameter.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PsuInformation
    {
        public float Temperature;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)ChassisPsuParameter.CHASSIS_PSU_NUM_SUPPORTED_PARAMETERS)]
        public float[] Voltage;
        public uint RPSUStatus;
    }

    /// <summary>
    /// The backplane EPROM record; Size is set by the caller to the record's size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct BackplaneEPROMInformation
    {
        public ushort Size;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public char[] PlxRomRevision;
        public byte FanConnection;
        public byte FanType;
        public ushort MaxRpm;
        public ushort MinRpm;
        public byte DefaultPwm;
        public byte MinPwm;
    }
}
