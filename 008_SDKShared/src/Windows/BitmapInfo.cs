using System.Runtime.InteropServices;

namespace SDK.Shared.Windows
{
    /// <summary>
    /// Win32 BITMAPINFO: the header and the colour table (or, for bit fields, the colour masks)
    /// that follows it.
    /// </summary>
    public class BitmapInfo
    {
        public BitmapInfoHeader Header;

        public RgbQuad[] Colors;
    }

    /// <summary>
    /// Win32 BITMAPINFOHEADER. A negative Height is a top-down bitmap.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class BitmapInfoHeader
    {
        public int Size;
        public int Width;
        public int Height;
        public short Planes;
        public short BitCount;
        public int Compression;
        public int SizeImage;
        public int XPelsPerMeter;
        public int YPelsPerMeter;
        public int ClrUsed;
        public int ClrImportant;
    }

    /// <summary>
    /// Win32 RGBQUAD: a colour table entry, or four bytes of a colour mask.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RgbQuad
    {
        public byte Blue;
        public byte Green;
        public byte Red;
        public byte Reserved;
    }
}
