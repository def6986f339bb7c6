/*
 * Models one diagnostics capture as two flat lists: the chassis, and the cards of every kind. Each
 * card refers to its chassis and gives its slot, and the card lookups rely on that. Card
 * subclasses hold the readings of their kind: capture cards nest their inputs, graphics cards
 * their outputs, and SQX cards their network ports. FindAllCards and FindCard filter the card list
 * by runtime type, and FindCard also matches chassis index and slot index. The KnownType
 * attributes let a data contract serializer write the card list polymorphically.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Diagnostics.Inspectors.CaptureCards;
using Diagnostics.Inspectors.DecodeCards;
using Diagnostics.Inspectors.Edid;
using Diagnostics.Inspectors.GraphicsCards;
using Diagnostics.Inspectors.Shared;
using Diagnostics.Shared.Model.HardwareInformation;
using SDK.HWMonitorManaged;
using SDK.Shared.Rgb;

namespace Diagnostics.Model
{
    /// <summary>
    /// The chassis of the machine and the cards in their slots.
    /// </summary>
    [Serializable]
    public class SystemDeviceTreeDiagnostics
    {
        /// <summary>
        /// Cards are not nested inside their chassis; each card carries its own Chassis reference
        /// and SlotIndex instead.
        /// </summary>
        public List<ChassisDiagnostics> Chassis { get; set; } = new List<ChassisDiagnostics>();

        /// <summary>
        /// Holds capture, graphics and SQX cards together in one list; both lookup methods search
        /// it.
        /// </summary>
        public List<CardDiagnostics> Cards { get; set; } = new List<CardDiagnostics>();

        public IEnumerable<T> FindAllCards<T>() where T : CardDiagnostics
        {
            // OfType filters by runtime type and is evaluated lazily, so a subclass of T matches
            // too, and the result is empty when no card of that type is present.
            return Cards.OfType<T>();
        }

        /// <summary>
        /// The card of type T in that chassis and slot, or null.
        /// </summary>
        public T FindCard<T>(int chassisIndex, int slotIndex) where T : CardDiagnostics
        {
            // Reads card.Chassis.Index, so a card of type T whose Chassis is null throws here once
            // it is reached. When two cards share a position, the first in list order wins. For
            // example, FindCard<GraphicsCardDiagnostics>(0, 2) skips a capture card in chassis 0,
            // slot 2, and returns null unless a graphics card is also there.
            return Cards.OfType<T>().FirstOrDefault(card => card.Chassis.Index == chassisIndex && card.SlotIndex == slotIndex);
        }
    }

    /// <summary>
    /// A chassis. Readings are in the units of the hardware monitor (RPM, thousandths of a degree
    /// Celsius); null is "not measured".
    /// </summary>
    [Serializable]
    public class ChassisDiagnostics
    {
        public string Name { get; set; }

        /// <summary>
        /// Zero-based.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Starts as an empty model rather than null, unlike PowerSupply, which has no initializer.
        /// </summary>
        public BackplaneInformationModel Information { get; set; } = new BackplaneInformationModel();

        public float? LeftFanSpeed { get; set; }

        public float? MiddleFanSpeed { get; set; }

        public float? RightFanSpeed { get; set; }

        public float? LeftTemperature { get; set; }

        public float? MiddleTemperature { get; set; }

        public float? RightTemperature { get; set; }

        public ChassisPsuInformation PowerSupply { get; set; }
    }

    /// <summary>
    /// A card in a slot (zero-based) of a chassis.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.KnownType(typeof(CaptureCardDiagnostics))]
    [System.Runtime.Serialization.KnownType(typeof(GraphicsCardDiagnostics))]
    [System.Runtime.Serialization.KnownType(typeof(SqxCardDiagnostics))]
    public abstract class CardDiagnostics
    {
        public string CardName { get; set; }

        /// <summary>
        /// FindCard and SnapshotComparer read Index through this reference, so it must be set for
        /// every card in the list.
        /// </summary>
        public ChassisDiagnostics Chassis { get; set; }

        /// <summary>
        /// Zero-based; SnapshotComparer shows it one higher, as "slot 3" for index 2.
        /// </summary>
        public int SlotIndex { get; set; }
    }

    /// <summary>
    /// The KnownType list on CardDiagnostics names this class; a new card kind needs its own
    /// KnownType entry there to serialize in the Cards list.
    /// </summary>
    [Serializable]
    public class CaptureCardDiagnostics : CardDiagnostics
    {
        public CaptureCardInformationModel Information { get; set; } = new CaptureCardInformationModel();

        public int DeviceCode { get; set; }

        public string DeviceIdentifier { get; set; }

        public string Serial { get; set; }

        public DatedVersion SoftVhdl { get; set; }

        public DatedVersion HardVhdl { get; set; }

        public Version FirmwareVersion { get; set; }

        public Version DriverVersion { get; set; }

        public int JumperLink { get; set; }

        /// <summary>
        /// 0 is okay; null unknown.
        /// </summary>
        public int? DriverStatusCode { get; set; }

        public int ExpectedInputCount { get; set; }

        public float? Temperature { get; set; }

        /// <summary>
        /// Starts empty. ExpectedInputCount is stored separately, so the two counts are not tied to
        /// each other by this class.
        /// </summary>
        public List<InputDiagnostics> Inputs { get; set; } = new List<InputDiagnostics>();
    }

    [Serializable]
    public class InputDiagnostics
    {
        public int Index { get; set; }

        public SignalType SignalType { get; set; }

        public DisplayMode CurrentSignal { get; set; }

        public bool ShouldHaveEdid { get; set; }

        /// <summary>
        /// Null when the input has no EDID.
        /// </summary>
        public DisplayEdid Edid { get; set; }

        public bool? IsHdcpSupported { get; set; }

        public bool? IsHdcpEnabled { get; set; }

        public bool? IsFirmwareRunning { get; set; }

        public FirmwareStates FirmwareState { get; set; }

        public List<CaptureChannelDiagnostics> CaptureChannels { get; set; } = new List<CaptureChannelDiagnostics>();

        /// <summary>
        /// Newest first.
        /// </summary>
        public List<CaptureSignalHistory> SignalHistory { get; set; } = new List<CaptureSignalHistory>();
    }

    /// <summary>
    /// DeviceCode is a string here, while the capture and SQX cards hold an int.
    /// </summary>
    [Serializable]
    public class GraphicsCardDiagnostics : CardDiagnostics
    {
        public DisplayCardInformationModel Information { get; set; } = new DisplayCardInformationModel();

        public List<OutputDiagnostics> Outputs { get; set; } = new List<OutputDiagnostics>();

        public string DeviceCode { get; set; }

        public string Serial { get; set; }

        public string BiosVersion { get; set; }

        public int? DriverStatusCode { get; set; }

        public bool IsDriverInSlaveMode { get; set; }

        public float? Temperature { get; set; }

        public float? FanSpeed { get; set; }

        public float? CoreVoltage { get; set; }
    }

    /// <summary>
    /// An output of a graphics card; its rectangles are in desktop coordinates.
    /// </summary>
    [Serializable]
    public class OutputDiagnostics
    {
        public string PortName { get; set; }

        public int Index { get; set; }

        public int? ScreenIndex { get; set; }

        public bool IsActive { get; set; }

        public bool IsConnected { get; set; }

        public bool IsHdcpSupported { get; set; }

        public bool IsHdcpEnabled { get; set; }

        public HdcpAuthResultCode HdcpStatus { get; set; }

        public System.Drawing.Rectangle? DesktopRectangle { get; set; }

        public System.Drawing.Rectangle? VisibleRectangle { get; set; }

        public TwinErrorCode? TwinStatusCode { get; set; }

        public DisplayTimings ActiveTimings { get; set; }

        public DisplayEdid Edid { get; set; }

        /// <summary>
        /// The port's own diagnostics: DisplayPort, HDMI or FPGA splitter.
        /// </summary>
        public OutputPortDiagnostics Diagnostics { get; set; }
    }

    /// <summary>
    /// SnapshotComparer uses DeviceIdentifier as this card's serial. The port list starts with two
    /// default entries rather than empty.
    /// </summary>
    [Serializable]
    public class SqxCardDiagnostics : CardDiagnostics
    {
        public SQXCardInformationModel Information { get; set; } = new SQXCardInformationModel();

        public int DeviceCode { get; set; }

        public string DeviceIdentifier { get; set; }

        public Version FirmwareVersion { get; set; }

        public Version DriverVersion { get; set; }

        public int? DriverStatusCode { get; set; }

        /// <summary>
        /// In percent.
        /// </summary>
        public float Load { get; set; }

        public float? BoardTemperature { get; set; }

        public float? Cpu1Temperature { get; set; }

        public float? Cpu2Temperature { get; set; }

        public float? Cpu3Temperature { get; set; }

        public float? Cpu4Temperature { get; set; }

        /// <summary>
        /// The card's two network ports.
        /// </summary>
        public List<SqxNetworkPortDiagnostics> PortDiagnostics { get; set; } = new List<SqxNetworkPortDiagnostics> { new SqxNetworkPortDiagnostics(), new SqxNetworkPortDiagnostics() };
    }
}
