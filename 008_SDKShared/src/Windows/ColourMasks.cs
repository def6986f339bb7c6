using System;
using System.Drawing.Imaging;
using System.Linq;

namespace SDK.Shared.Windows
{
    /// <summary>
    /// The colour table that follows a BITMAPINFOHEADER: a bitmap's palette, or the red, green
    /// and blue masks of a bit-field pixel format.
    /// </summary>
    public static class ColourMasks
    {
        public static RgbQuad[] BitmapPaletteToRgbQuad(ColorPalette palette)
        {
            return palette.Entries.Select(colour => new RgbQuad { Red = colour.R, Green = colour.G, Blue = colour.B }).ToArray();
        }

        /// <summary>
        /// The red, green and blue masks of a 16 bpp 555 or 565 or a 32 bpp RGB format, each a
        /// little-endian DWORD; no masks for any other format.
        /// </summary>
        public static RgbQuad[] GetColourMask(PixelFormat format)
        {
            switch (format)
            {
                case PixelFormat.Format16bppRgb555:
                    return Masks(0x7C00, 0x03E0, 0x001F);
                case PixelFormat.Format16bppRgb565:
                    return Masks(0xF800, 0x07E0, 0x001F);
                case PixelFormat.Format32bppRgb:
                    return Masks(0xFF0000, 0x00FF00, 0x0000FF);
                default:
                    return new RgbQuad[0];
            }
        }

        private static RgbQuad[] Masks(params int[] masks)
        {
            return masks.Select(mask =>
            {
                var bytes = BitConverter.GetBytes(mask);
                return new RgbQuad { Blue = bytes[0], Green = bytes[1], Red = bytes[2], Reserved = bytes[3] };
            }).ToArray();
        }
    }
}
