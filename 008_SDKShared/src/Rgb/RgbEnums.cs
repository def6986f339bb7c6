namespace SDK.Shared.Rgb
{
    // The enums that cross to the capture driver rgbeasy.dll by value, out or ref. The driver
    // gives their numbers; members are named only where the code names them.

    public enum CaptureCard
    {
    }

    /// <summary>
    /// Whether a frame of the input's signal is being drawn.
    /// </summary>
    public enum CaptureState
    {
        NoDrawn = 0,
        Drawn = 1,
        NonAgimaDvi = 2,
    }

    /// <summary>
    /// The kind of signal on an input. None is another name of NoSignal; DigitalTwoLink is the
    /// name under which the driver's mode information reports a two-link digital signal, the value
    /// of DualLinkDvi, which GetModeInfo relabels DigitalDualLink on an input that supports dual-link
    /// DVI.
    /// </summary>
    public enum SignalType
    {
        NoSignal = 0,
        None = NoSignal,
        StandardRgb = 1,
        SingleLinkDvi = 2,
        DualLinkDvi = 3,
        DigitalTwoLink = DualLinkDvi,
        DigitalDualLink = 4,
        RgbPlus40 = 5,
        NonAgimaDvi = 6,
        Application_Specific = 7,
    }

    public enum VideoStandard
    {
    }

    public enum ColourSpace
    {
        ColourSpaceDefault = 0,
    }

    public enum LinkRate
    {
        LinkRateDefault = 0,
    }

    public enum RotationAngle
    {
    }

    public enum RgbPixelFormat
    {
    }

    public enum Interlacing
    {
    }

    public enum SignalDetect
    {
    }

    public enum DgcMediaSampleType
    {
    }

    public enum DgcMediaSampleSubtype
    {
    }
}
