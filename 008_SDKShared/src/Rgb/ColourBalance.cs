using System.Drawing;

namespace SDK.Shared.Rgb
{
    /// <summary>
    /// The colour balance of an input: a brightness and a contrast for each of red, green and blue.
    /// </summary>
    public class ColourBalance
    {
        public Color Brightness { get; set; }

        public ContrastScalingFactor Contrast { get; set; }
    }

    public class ContrastScalingFactor
    {
        public int Red { get; set; }

        public int Green { get; set; }

        public int Blue { get; set; }
    }
}
