using System;

namespace Diagnostics.Inspectors.Shared
{
    /// <summary>
    /// A video mode: active pixels and lines, refresh rate in hertz, interlacing.
    /// </summary>
    [Serializable]
    public class DisplayMode
    {
        public int HorizontalActive { get; set; }

        public int VerticalActive { get; set; }

        public float RefreshRate { get; set; }

        public bool IsInterlaced { get; set; }

        /// <summary>
        /// The same size and interlacing, with refresh rates at most tolerance hertz apart.
        /// </summary>
        public bool Equals(DisplayMode other, float tolerance)
        {
            return other != null
                && other.HorizontalActive == HorizontalActive
                && other.VerticalActive == VerticalActive
                && other.IsInterlaced == IsInterlaced
                && Math.Abs(other.RefreshRate - RefreshRate) <= tolerance;
        }

        public override string ToString()
        {
            return $"{HorizontalActive}x{VerticalActive}{(IsInterlaced ? "i" : "")} @ {RefreshRate:0.##} Hz";
        }
    }

    /// <summary>
    /// The timings of a display mode, in pixels and lines; frequencies in hertz, the pixel clock
    /// in megahertz.
    /// </summary>
    [Serializable]
    public class DisplayTimings
    {
        public float PixelClock { get; set; }

        public float HorizontalFrequency { get; set; }

        public int HorizontalActive { get; set; }

        public int HorizontalRightBorder { get; set; }

        public int HorizontalFrontPorch { get; set; }

        public int HorizontalSyncTime { get; set; }

        public int HorizontalBackPorch { get; set; }

        public int HorizontalLeftBorder { get; set; }

        public float VerticalFrequency { get; set; }

        public int VerticalActive { get; set; }

        public int VerticalBottomBorder { get; set; }

        public int VerticalFrontPorch { get; set; }

        public int VerticalSyncTime { get; set; }

        public int VerticalBackPorch { get; set; }

        public int VerticalTopBorder { get; set; }
    }

    /// <summary>
    /// A version and the date it was built.
    /// </summary>
    [Serializable]
    public class DatedVersion
    {
        public Version Version { get; set; }

        public DateTime Date { get; set; }

        public override string ToString()
        {
            return $"{Version} ({Date:yyyy-MM-dd})";
        }
    }
}
