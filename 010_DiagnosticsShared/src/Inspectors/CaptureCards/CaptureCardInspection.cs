/*
 * Serializable data records for a capture card's state: per-channel readings, the signals an input
 * has seen, and two enums that each declare only a zero member.
 */
using System;

namespace Diagnostics.Inspectors.CaptureCards
{
    [Serializable]
    public class CaptureChannelDiagnostics
    {
        public int Index { get; set; }

        /// <summary>
        /// The nullable fields keep a reading that was never set apart from false or zero.
        /// </summary>
        public bool? IsTimedOut { get; set; }

        public bool? IsRunning { get; set; }

        public float? FrameRate { get; set; }

        public bool? IsSecureTarget { get; set; }
    }

    /// <summary>
    /// A signal an input has seen and when.
    /// </summary>
    [Serializable]
    public class CaptureSignalHistory
    {
        /// <summary>
        /// The signal's kind as text; "No Signal" for none.
        /// </summary>
        public string SignalType { get; set; }

        public DateTime Time { get; set; }

        public int HorizontalActive { get; set; }

        public int VerticalActive { get; set; }

        public float HorizontalFrequency { get; set; }

        public float VerticalFrequency { get; set; }

        public bool IsHSyncPositive { get; set; }

        public bool IsVSyncPositive { get; set; }

        public bool IsInterlaced { get; set; }

        /// <summary>
        /// Defaults to None, the enum's only declared member and its zero value.
        /// </summary>
        public SignalEncryption Encryption { get; set; }
    }

    public enum SignalEncryption
    {
        None = 0,
    }

    public enum FirmwareStates
    {
        Idle = 0,
    }
}
