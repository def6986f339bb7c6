using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Diagnostics.Inspectors.Shared;

namespace Diagnostics.Inspectors.Edid
{
    /// <summary>
    /// Decodes the 128-byte base block of an EDID (VESA E-EDID 1.x): the display's name and serial
    /// from its display descriptors, the preferred mode from the first detailed timing, and the
    /// supported modes from the established, standard and detailed timings.
    /// </summary>
    public static class EdidDecoder
    {
        private static readonly byte[] Header = { 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x00 };

        // Bytes 35-37, from bit 7 of byte 35 down: the established timings.
        private static readonly (int Width, int Height, int Refresh, bool Interlaced)[] EstablishedTimings =
        {
            (720, 400, 70, false), (720, 400, 88, false), (640, 480, 60, false), (640, 480, 67, false),
            (640, 480, 72, false), (640, 480, 75, false), (800, 600, 56, false), (800, 600, 60, false),
            (800, 600, 72, false), (800, 600, 75, false), (832, 624, 75, false), (1024, 768, 87, true),
            (1024, 768, 60, false), (1024, 768, 70, false), (1024, 768, 75, false), (1280, 1024, 75, false),
            (1152, 870, 75, false),
        };

        /// <summary>
        /// The decoded EDID, or null when there is none, or it is too short, lacks the header or
        /// fails its checksum.
        /// </summary>
        public static DisplayEdid Decode(byte[] edid)
        {
            if (edid == null || edid.Length < 128 || !edid.Take(8).SequenceEqual(Header) || edid.Take(128).Sum(b => b) % 256 != 0)
            {
                return null;
            }

            var result = new DisplayEdid();
            var modes = new List<DisplayMode>();
            for (var bit = 0; bit < EstablishedTimings.Length; bit++)
            {
                if ((edid[35 + bit / 8] & (0x80 >> (bit % 8))) != 0)
                {
                    var timing = EstablishedTimings[bit];
                    modes.Add(new DisplayMode { HorizontalActive = timing.Width, VerticalActive = timing.Height, RefreshRate = timing.Refresh, IsInterlaced = timing.Interlaced });
                }
            }
            for (var offset = 38; offset < 54; offset += 2)
            {
                var mode = StandardTiming(edid[offset], edid[offset + 1], edid[18] > 1 || edid[19] >= 3);
                if (mode != null)
                {
                    modes.Add(mode);
                }
            }
            for (var offset = 54; offset < 126; offset += 18)
            {
                if (edid[offset] != 0 || edid[offset + 1] != 0)
                {
                    var mode = DetailedTiming(edid, offset);
                    result.RecommendedMode = result.RecommendedMode ?? mode;
                    modes.Add(mode);
                }
                else if (edid[offset + 3] == 0xFC)
                {
                    result.DisplayName = DescriptorText(edid, offset);
                }
                else if (edid[offset + 3] == 0xFF)
                {
                    result.DisplaySerial = DescriptorText(edid, offset);
                }
            }
            if (result.DisplaySerial == null && BitConverter.ToUInt32(edid, 12) != 0)
            {
                result.DisplaySerial = BitConverter.ToUInt32(edid, 12).ToString();
            }
            result.SupportedModes = modes;
            return result;
        }

        /// <summary>
        /// A standard timing: width = (first byte + 31) × 8, the height by the aspect ratio in the
        /// top two bits of the second (16:10 from EDID 1.3 on, 1:1 before), refresh = low six
        /// bits + 60; 01 01 is unused.
        /// </summary>
        private static DisplayMode StandardTiming(byte first, byte second, bool isVersion13)
        {
            if (first == 0x01 && second == 0x01 || first == 0)
            {
                return null;
            }
            var width = (first + 31) * 8;
            int height;
            switch (second >> 6)
            {
                case 0: height = isVersion13 ? width * 10 / 16 : width; break;
                case 1: height = width * 3 / 4; break;
                case 2: height = width * 4 / 5; break;
                default: height = width * 9 / 16; break;
            }
            return new DisplayMode { HorizontalActive = width, VerticalActive = height, RefreshRate = (second & 0x3F) + 60 };
        }

        /// <summary>
        /// An 18-byte detailed timing: pixel clock in 10 kHz units, active and blanking in 12 bits
        /// each; the refresh rate is the clock over the total pixels of a frame.
        /// </summary>
        private static DisplayMode DetailedTiming(byte[] edid, int offset)
        {
            var pixelClock = (edid[offset] | edid[offset + 1] << 8) * 10000.0;
            var horizontalActive = edid[offset + 2] | (edid[offset + 4] & 0xF0) << 4;
            var horizontalBlanking = edid[offset + 3] | (edid[offset + 4] & 0x0F) << 8;
            var verticalActive = edid[offset + 5] | (edid[offset + 7] & 0xF0) << 4;
            var verticalBlanking = edid[offset + 6] | (edid[offset + 7] & 0x0F) << 8;
            var interlaced = (edid[offset + 17] & 0x80) != 0;
            var total = (double)(horizontalActive + horizontalBlanking) * (verticalActive + verticalBlanking);
            return new DisplayMode
            {
                HorizontalActive = horizontalActive,
                VerticalActive = interlaced ? verticalActive * 2 : verticalActive,
                RefreshRate = total > 0 ? (float)Math.Round(pixelClock / total * (interlaced ? 2 : 1), 2) : 0,
                IsInterlaced = interlaced,
            };
        }

        /// <summary>
        /// The text of a display descriptor: up to 13 characters, ended by a line feed.
        /// </summary>
        private static string DescriptorText(byte[] edid, int offset)
        {
            return Encoding.ASCII.GetString(edid, offset + 5, 13).Split('\n')[0].TrimEnd();
        }
    }
}
