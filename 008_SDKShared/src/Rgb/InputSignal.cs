namespace SDK.Shared.Rgb
{
    /// <summary>
    /// The signal on an input: its kind, its active size and its refresh rate in hertz.
    /// </summary>
    public class InputSignal
    {
        public SignalType Type { get; set; }

        public int CaptureWidth { get; set; }

        public int CaptureHeight { get; set; }

        public float RefreshRate { get; set; }
    }
}
