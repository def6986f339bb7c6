/*
 * Serializable records for a graphics card's output ports and genlock state. Port diagnostics form
 * a small hierarchy: the abstract base carries no data, each subclass holds what one kind of port
 * reports, and the KnownType attributes on the base let a data-contract serializer write and read
 * a subclass through a base-typed member, so a new port kind needs its own attribute there. Each
 * enum starts at a zero Unknown or None member, which is what a newly constructed record holds.
 */
using System;
using System.Runtime.Serialization;
using Diagnostics.Inspectors.Shared;

namespace Diagnostics.Inspectors.GraphicsCards
{
    /// <summary>
    /// The diagnostics of an output's port, by the kind of port.
    /// </summary>
    [Serializable]
    [KnownType(typeof(DisplayPortOutputPortDiagnostics))]
    [KnownType(typeof(HdmiOutputPortDiagnostics))]
    [KnownType(typeof(FpagSplitterOutputPortDiagnostics))]
    public abstract class OutputPortDiagnostics
    {
    }

    [Serializable]
    public class DisplayPortOutputPortDiagnostics : OutputPortDiagnostics
    {
        public int LinkCount { get; set; }

        public DisplayPortLinkRate LinkRate { get; set; }

        public DisplayPortLaneStatus Lane1Status { get; set; }

        public DisplayPortLaneStatus Lane2Status { get; set; }

        public DisplayPortLaneStatus Lane3Status { get; set; }

        public DisplayPortLaneStatus Lane4Status { get; set; }

        public DisplayPortDriveSwing DriveSwing { get; set; }

        public DisplayPortPreEmphasisLevel PreEmphasisLevel { get; set; }

        public int DeviceCount { get; set; }

        public int TrainingCycleCount { get; set; }

        /// <summary>
        /// The write and read counters come in matching pairs per outcome, with ReadShortCounter
        /// the only one without a write counterpart.
        /// </summary>
        public int WriteBusyCounter { get; set; }

        public int WriteTimeoutCounter { get; set; }

        public int WriteNACKCounter { get; set; }

        public int WriteCommsErrorCounter { get; set; }

        public int WriteACKErrorCounter { get; set; }

        public int WriteDeferCounter { get; set; }

        public int WriteMaxRetriesExceededCounter { get; set; }

        public int ReadBusyCounter { get; set; }

        public int ReadTimeoutCounter { get; set; }

        public int ReadNACKCounter { get; set; }

        public int ReadCommsErrorCounter { get; set; }

        public int ReadACKErrorCounter { get; set; }

        public int ReadDeferCounter { get; set; }

        public int ReadMaxRetriesExceededCounter { get; set; }

        public int ReadShortCounter { get; set; }
    }

    /// <summary>
    /// Declares no members; it still marks a port as HDMI through its type, which the base's
    /// KnownType list lets a serializer keep.
    /// </summary>
    [Serializable]
    public class HdmiOutputPortDiagnostics : OutputPortDiagnostics
    {
    }

    [Serializable]
    public class FpagSplitterOutputPortDiagnostics : OutputPortDiagnostics
    {
        public DatedVersion RomVersion { get; set; }
    }

    public enum DisplayPortLinkRate
    {
        Unknown = 0,
    }

    public enum DisplayPortLaneStatus
    {
        /// <summary>
        /// Only Okay is declared beside Unknown, so a default lane status reads Unknown.
        /// </summary>
        Unknown = 0,
        Okay = 1,
    }

    public enum DisplayPortDriveSwing
    {
        Unknown = 0,
    }

    public enum DisplayPortPreEmphasisLevel
    {
        Unknown = 0,
    }

    /// <summary>
    /// The genlock state of a screen.
    /// </summary>
    [Serializable]
    public class GenlockEntry
    {
        /// <summary>
        /// Nullable, so an entry with no screen index stays distinct from screen 0.
        /// </summary>
        public int? ScreenIndex { get; set; }

        public bool IsMaster { get; set; }

        public float PixelClock { get; set; }

        public float RefreshRate { get; set; }

        public int ScanLine { get; set; }

        public int Deviation { get; set; }
    }

    public enum HdcpAuthResultCode
    {
        None = 0,
        AuthenticationSuccess = 1,
    }

    public enum TwinErrorCode
    {
        None = 0,
    }
}
