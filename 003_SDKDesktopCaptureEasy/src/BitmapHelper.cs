namespace SDK.DesktopCaptureEasy
{
    using System;
    using System.Runtime.InteropServices;
    using System.Drawing;
    using SDK.Shared;
    using SDK.Shared.Windows;
    using System.Drawing.Imaging;

    /// <summary>
    /// Builds an unmanaged BITMAPINFO block describing a managed Bitmap, so the native capture
    /// component can write pixels in the bitmap's own layout.
    /// </summary>
    internal static class BitmapHelper
    {
        /// <summary>If the bitmap is compressed using no colour table, but instead uses bitfields which
        /// specifies which pixel bits correspond to which RGB components.</summary>
        public const int BiBitfields = 3; 
        
        /// <summary>
        /// Create an instance of a BitmapInfo aligned with the passed 
        /// Bitmap instance
        /// </summary>
        /// <param name="bitmap">The source bitmap</param>
        /// <remarks>The call from Win32 Bitmap calls the 
        /// BitmapInfo 'dsBmih'</remarks>
        internal static IntPtr BitmapInfoPointerFromBitmap(Bitmap bitmap)
        {
            BitmapInfo bitmapInfoInstance = new BitmapInfo();               

            // A bitmap with palette entries passes its palette as the colour table; otherwise the
            // colour masks for its pixel format are used.
            if (bitmap.Palette.Entries.GetLength(0) > 0)
            {
                bitmapInfoInstance.Colors = ColourMasks.BitmapPaletteToRgbQuad(bitmap.Palette); 
            }
            else
            {
                bitmapInfoInstance.Colors = ColourMasks.GetColourMask(bitmap.PixelFormat);
            }

            // For any format other than 16bpp 555/565 or 32bpp RGB this header is null.
            bitmapInfoInstance.Header = CreateBitmapInfoHeaderFromImage(bitmap);
            
            // The returned block is unmanaged memory owned by the caller, which must release it
            // with Marshal.FreeHGlobal.
            return MarshalBitmapInfoStruct(bitmapInfoInstance);
        }

        private static BitmapInfoHeader CreateBitmapInfoHeaderFromImage(
            Image bitmap)
        {
            BitmapInfoHeader header = new BitmapInfoHeader()
            {
                Size = Marshal.SizeOf(typeof(BitmapInfoHeader)),
                Planes = 1,
                Compression = BiBitfields,
                XPelsPerMeter = 3000,
                YPelsPerMeter = 3000,
                ClrUsed = 0,
                ClrImportant = 0,
                Width = bitmap.Width,
                Height = -bitmap.Height
            };

            // Only 16 and 32 bits per pixel are handled; any other format makes the method return
            // null.
            switch (bitmap.PixelFormat)
            {
                case PixelFormat.Format16bppRgb555:
                case PixelFormat.Format16bppRgb565:
                    header.BitCount = 16;
                    break;

                case PixelFormat.Format32bppRgb:
                    header.BitCount = 32;
                    break;
                default:
                    return null;
            }

            // Assumes rows carry no padding, for example 1920 x 1080 at 32bpp gives 1920 * 1080 *
            // 4 = 8,294,400 bytes.
            header.SizeImage = bitmap.Width * bitmap.Height * (header.BitCount / 8);

            return header;
        }

        /// <summary>
        /// Prepend array of colours as Quad to the bitmap structure
        /// </summary>
        /// <param name="colourPalette">Array of colours</param>
        /// <param name="bitmapInfo">Marshaled bitmap info structure</param>
        /// <param name="getStructBytes">Lambda that marshal structure to array of bytes</param>
        private static void PrependColourPalette(
            RgbQuad[] colourPalette, 
            IntPtr bitmapInfo,            
            Func<object, byte[]> getStructBytes)
        {
            // Entries are written directly after the header, each one RgbQuad further along.
            int metaDataLength = Marshal.SizeOf(typeof(BitmapInfoHeader));

            // Nothing limits the palette length here, so the allocation made by the caller must
            // have room for every entry.
            foreach (RgbQuad clr in colourPalette)
            {                
                Marshal.Copy(
                    getStructBytes(clr),
                    0,
                    bitmapInfo + metaDataLength,
                    Marshal.SizeOf(typeof(RgbQuad)));

                metaDataLength += Marshal.SizeOf(typeof(RgbQuad));
            }
        }

        /// <summary>
        /// Marshal the passed bitmap info header, returning a pointer to the resultant 
        /// unmanaged memory.
        /// </summary>
        /// <param name="bitmapInfo"></param>
        /// <returns></returns>
        private static IntPtr MarshalBitmapInfoStruct(
            BitmapInfo bitmapInfo)
        {
            // Delegate to encode/marshal a structure as an array of bytes
            Func<object, byte[]> getStructBytes = (bitmapInfoObject) =>
            {
                int size = Marshal.SizeOf(bitmapInfoObject);
                byte[] array = new byte[size];
                IntPtr pointer = Marshal.AllocHGlobal(size);
                // The last argument is true, so StructureToPtr frees any old contents at the
                // pointer before writing the structure.
                Marshal.StructureToPtr(bitmapInfoObject, pointer, true);
                Marshal.Copy(pointer, array, 0, size);
                // The scratch buffer is freed straight away; only the byte copy leaves this
                // delegate.
                Marshal.FreeHGlobal(pointer);
                return array;
            };

            // The header is marshalled before the block is allocated, so a pixel format without a
            // header fails here with nothing left to free.
            var headerBytes = getStructBytes(bitmapInfo.Header);

            // Room for the BitmapInfoHeader, followed by 256 extra bytes
            // and three RgbQuad colour masks.
            IntPtr memory = Marshal.AllocHGlobal(
                    Marshal.SizeOf(typeof(BitmapInfoHeader)) +
                    256 +
                    (Marshal.SizeOf(typeof(RgbQuad)) * 3));

            // Copy header
            Marshal.Copy(
                    headerBytes,
                    0, 
                    memory, 
                    Marshal.SizeOf(typeof(BitmapInfoHeader)));
            
            // Prepend the array of colors
            PrependColourPalette(bitmapInfo.Colors, memory, getStructBytes);

            // Ownership passes to the caller; DesktopCaptureSetup frees this block after
            // configuring the capture.
            return memory;
        }              
    }
}
