/*
 * Collect builds one SystemDiagnostics by running six inspections in a fixed order, each inside
 * Inspect so that an exception is traced and the next inspection still runs with whatever was
 * filled in before it. Order matters: the hardware step adds the chassis and cards that Place and
 * the capture and screen steps look up, and the screen step sets the desktop size that the desktop
 * step captures. The native libraries are opened lazily on first use and kept in fields across
 * calls to Collect; Dispose releases them. Cards are attached to chassis and slots through Place,
 * which shares the unknownSlots counter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Diagnostics.Inspectors.Edid;
using Diagnostics.Inspectors.Shared;
using Diagnostics.Model;
using SDK.DesktopCaptureEasy;
using SDK.HWMonitorEasy;
using SDK.RgbManaged;
using SDK.RgbManaged.Capture;
using SDK.Shared.Rgb;
using RgbNativeWrapper = SDK.RgbManaged.Capture.Native.NativeWrapper;
using EventLogEntry = Diagnostics.Model.SystemDiagnostics.EventLogEntry;

namespace Diagnostics.Inspectors
{
    /// <summary>
    /// Collects the diagnostics of this machine from what the code base reaches: the hardware
    /// monitor (chassis, CPUs, graphics, SQX and vision cards), the capture card's inputs, the
    /// screens and a capture of the desktop, the operating system and the event logs. A source
    /// that is absent (no library, no device) leaves its part empty and does not stop the rest.
    /// </summary>
    public sealed class SystemInspector : IDisposable
    {
        /// <summary>
        /// The most entries taken from each event log, newest first.
        /// </summary>
        public const int MaxEventLogEntries = 500;

        /// <summary>
        /// Kept between collections and rebuilt only when missing or not initialised.
        /// </summary>
        private HardwareMonitor hardwareMonitor;
        /// <summary>
        /// The capture object is built on this wrapper, and the EDID queries call the wrapper
        /// directly.
        /// </summary>
        private RgbNativeWrapper rgbWrapper;
        private RgbManagedCapture rgbCapture;
        private DesktopCaptureFactory desktopCapture;
        /// <summary>
        /// Number of cards placed without a known location in the current collection; it hands out
        /// slots -1, -2 and so on.
        /// </summary>
        private int unknownSlots;

        public SystemDiagnostics Collect()
        {
            var diagnostics = new SystemDiagnostics();
            // Reset so each report numbers its unplaced cards from -1.
            unknownSlots = 0;
            Inspect("operating system", () => InspectMachine(diagnostics));
            // Must come before the capture-card and screen steps, which look up the cards it adds
            // and otherwise add cards of unknown place.
            Inspect("hardware monitor", () => InspectHardware(diagnostics));
            Inspect("capture card", () => InspectCaptureInputs(diagnostics));
            Inspect("screens", () => InspectScreens(diagnostics));
            // Reads the desktop size the screens step set, so it must run after that step.
            Inspect("desktop", () => InspectDesktop(diagnostics));
            Inspect("event logs", () => InspectEventLogs(diagnostics));
            return diagnostics;
        }

        public void Dispose()
        {
            hardwareMonitor?.Dispose();
            rgbCapture?.Dispose();
            desktopCapture?.Dispose();
        }

        /// <summary>
        /// Catches every exception, so partial results already written stay in the report and only
        /// the message is traced.
        /// </summary>
        private static void Inspect(string source, Action inspect)
        {
            try
            {
                inspect();
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"Diagnostics: the {source} could not be inspected: {ex.Message}");
            }
        }

        /// <summary>
        /// A null parameter gives a null reading instead of throwing.
        /// </summary>
        private static float? Read<T>(IHardwareMonitorParameter<T> parameter) => parameter?.Current;

        private static void InspectMachine(SystemDiagnostics diagnostics)
        {
            var machine = diagnostics.Hardware.Machine;
            machine.ComputerName = Environment.MachineName;
            // TotalPhysicalMemory is unsigned; the cast to long keeps the value for any real
            // memory size.
            machine.MemoryInBytes = (long)new Microsoft.VisualBasic.Devices.ComputerInfo().TotalPhysicalMemory;
            // Each 'model name' line is split at its first colon and trimmed, so 'model name : X5'
            // becomes 'X5'; without the file the list is empty.
            var names = File.Exists("/proc/cpuinfo")
                ? File.ReadAllLines("/proc/cpuinfo").Where(line => line.StartsWith("model name")).Select(line => line.Split(new[] { ':' }, 2)[1].Trim()).ToArray()
                : new string[0];
            // Fallback: one copy of the processor identifier, or the word Processor, per logical
            // processor, so eight logical processors give eight identical names.
            machine.Processors = names.Length > 0
                ? names
                : Enumerable.Repeat(Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? "Processor", Environment.ProcessorCount).ToArray();

            var os = diagnostics.Software.OperatingSystem;
            os.Name = Environment.OSVersion.VersionString;
            os.Version = Environment.OSVersion.Version;
            os.Architecture = Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit";
        }

        private void InspectHardware(SystemDiagnostics diagnostics)
        {
            // A previous instance that failed to initialise is disposed and replaced; if
            // Initialize throws, the field keeps the new uninitialised instance and the next
            // Collect tries again.
            if (hardwareMonitor == null || !hardwareMonitor.IsInitialised)
            {
                hardwareMonitor?.Dispose();
                hardwareMonitor = new HardwareMonitor();
                hardwareMonitor.Initialize();
            }
            var monitor = hardwareMonitor;
            var tree = diagnostics.DeviceTree;
            var machine = diagnostics.Hardware.Machine;
            machine.Motherboard.Model = monitor.Platform.ToString();

            // Names are one-based while Index stays as reported, so Index 0 becomes 'Chassis 1'.
            foreach (var chassis in monitor.Chassis)
            {
                tree.Chassis.Add(new ChassisDiagnostics
                {
                    Name = $"Chassis {chassis.Index + 1}",
                    Index = chassis.Index,
                    Information = { Eprom = chassis.EPROMInformation },
                    LeftFanSpeed = Read(chassis.FanspeedLeft),
                    MiddleFanSpeed = Read(chassis.FanspeedMiddle),
                    RightFanSpeed = Read(chassis.FanspeedRight),
                    LeftTemperature = Read(chassis.TemperatureLeft),
                    MiddleTemperature = Read(chassis.TemperatureMiddle),
                    RightTemperature = Read(chassis.TemperatureRight),
                    PowerSupply = chassis.PSUInformation,
                });
            }

            // The host board's readings are those of the chassis that holds it, the first.
            var host = monitor.Chassis.FirstOrDefault();
            if (host != null)
            {
                machine.SbcTemperature = Read(host.SBCTemperature);
                machine.Voltage3VSB = Read(host.Voltage3VSB);
                machine.VoltageAVCC = Read(host.VoltageAVCC);
                machine.VoltageBattery = Read(host.VoltageBattery);
                machine.VoltageCore1 = Read(host.VoltageCore1);
                machine.VoltageCore2 = Read(host.VoltageCore2);
                machine.VoltageMinus12 = Read(host.VoltageMinus12);
                machine.VoltageMinus5 = Read(host.VoltageMinus5);
                machine.VoltagePlus12 = Read(host.VoltagePlus12);
                machine.VoltagePlus5 = Read(host.VoltagePlus5);
                machine.VoltagePlus3_3 = Read(host.VoltagePlus3_3);
                machine.VoltageVTT = Read(host.VoltageVTT);
            }
            // CPUs without a temperature parameter are skipped, so the array can be shorter than
            // the CPU count.
            machine.ProcessorCoreTemperatures = monitor.CPUs.Where(cpu => cpu.Temperature != null).Select(cpu => (float)cpu.Temperature.Current).ToArray();

            // The GPUs of one card share its PCI location; a GPU of unknown location is a card.
            var cardType = monitor.GPUs.Count > 0 ? monitor.HWMonitorAPI.GetGpuCardType().ToString() : null;
            // The group key is the location when its bus is known and the GPU itself otherwise, so
            // every GPU of unknown location forms a group of one.
            foreach (var card in monitor.GPUs.Select(gpu => (Gpu: gpu, Location: gpu.GetLocation()))
                .GroupBy(gpu => gpu.Location.Bus != null ? (object)gpu.Location : gpu.Gpu))
            {
                // Only the first GPU of each group supplies the readings and the location;
                // GetGpuCardType takes no device, so every card gets the same type name.
                var (gpu, location) = card.First();
                Place(diagnostics, new GraphicsCardDiagnostics
                {
                    CardName = cardType,
                    Information = { Model = cardType },
                    Temperature = Read(gpu.Temperature),
                    FanSpeed = Read(gpu.FanSpeed),
                    CoreVoltage = Read(gpu.CoreVoltage),
                }, location);
            }
            // SQX and vision cards are placed one per device, each by its own location.
            foreach (var sqx in monitor.SQX)
            {
                Place(diagnostics, new SqxCardDiagnostics
                {
                    CardName = sqx.Name,
                    Information = { Model = sqx.Name },
                    BoardTemperature = Read(sqx.BoardTemperature),
                    Cpu1Temperature = Read(sqx.CPU1Temperature),
                    Cpu2Temperature = Read(sqx.CPU2Temperature),
                    Cpu3Temperature = Read(sqx.CPU3Temperature),
                    Cpu4Temperature = Read(sqx.CPU4Temperature),
                }, sqx.GetLocation());
            }
            foreach (var vision in monitor.Vision)
            {
                Place(diagnostics, new CaptureCardDiagnostics
                {
                    CardName = vision.Name,
                    Information = { Model = vision.Name },
                    Temperature = Read(vision.Temperature),
                }, vision.GetLocation());
            }
        }

        /// <summary>
        /// Puts a card in the chassis and slot that the hardware monitor gives its PCI location;
        /// a card of unknown place goes in the first chassis, in a negative slot of its own.
        /// </summary>
        private void Place(SystemDiagnostics diagnostics, CardDiagnostics card, HardwareMonitorPCILocation location)
        {
            // Initialised because the short-circuit can skip the call that would assign them.
            byte chassisIndex = 0, slot = 0;
            // A missing device number is sent as 0; known is false when there is no location, no
            // bus, no monitor, or the library call returns false.
            var known = location?.Bus != null && hardwareMonitor != null
                && hardwareMonitor.HWMonitorAPI.GetLogicalDeviceLocation((byte)location.Bus.Value, (byte)(location.Device ?? 0), out chassisIndex, out slot, out _);
            var chassis = diagnostics.DeviceTree.Chassis;
            // Falls back from the matching chassis to the first chassis to a new 'Chassis 1' that
            // is not added to the tree; for example chassisIndex 2 when only chassis 0 and 1 exist
            // lands in chassis 0.
            card.Chassis = chassis.FirstOrDefault(c => c.Index == (known ? chassisIndex : 0)) ?? chassis.FirstOrDefault() ?? new ChassisDiagnostics { Name = "Chassis 1" };
            // The postfix increment gives the first unknown card -1 - 0 = -1 and the second -2,
            // before the counter moves on.
            card.SlotIndex = known ? slot : -1 - unknownSlots++;
            diagnostics.DeviceTree.Cards.Add(card);
        }

        private void InspectCaptureInputs(SystemDiagnostics diagnostics)
        {
            // rgbCapture is assigned only after Load succeeds, so a failed load is retried on the
            // next Collect with a fresh wrapper.
            if (rgbCapture == null)
            {
                rgbWrapper = new RgbNativeWrapper();
                var capture = new RgbManagedCapture(rgbWrapper);
                capture.Load();
                rgbCapture = capture;
            }
            var count = rgbCapture.GetNumberOfInputs();
            // With no inputs no capture card is created or placed.
            if (count == 0)
            {
                return;
            }
            // The inputs are the capture card's: the first vision card found, else a card of
            // unknown place.
            var card = diagnostics.DeviceTree.FindAllCards<CaptureCardDiagnostics>().FirstOrDefault();
            if (card == null)
            {
                card = new CaptureCardDiagnostics { CardName = "Capture card" };
                Place(diagnostics, card, null);
            }
            var edidSupported = 0;
            // Queried once for all inputs; any non-zero value counts as supported.
            rgbWrapper.IsEDIDSupported(ref edidSupported).ThrowIfError(rgbCapture.ComponentName);
            card.ExpectedInputCount = count;
            for (var index = 0; index < count; index++)
            {
                var signal = rgbCapture.GetInputSignalType(index);
                var hasSignal = signal.Type != SignalType.None;
                // The EDID is read and decoded for every input, while ShouldHaveEdid is set only
                // when EDID is supported and the input has a signal.
                card.Inputs.Add(new InputDiagnostics
                {
                    Index = index,
                    SignalType = signal.Type,
                    CurrentSignal = hasSignal ? new DisplayMode { HorizontalActive = signal.CaptureWidth, VerticalActive = signal.CaptureHeight, RefreshRate = signal.RefreshRate } : null,
                    Edid = EdidDecoder.Decode(ReadEdid((uint)index)),
                    ShouldHaveEdid = edidSupported != 0 && hasSignal,
                });
            }
        }

        private byte[] ReadEdid(uint input)
        {
            // The first call passes a null buffer to learn the size; a size of 0 returns null
            // without allocating.
            uint size = 0;
            rgbWrapper.GetEDID(input, IntPtr.Zero, ref size).ThrowIfError(rgbCapture.ComponentName);
            if (size == 0)
            {
                return null;
            }
            // Unmanaged buffer of the reported size, freed in finally even when the second call
            // throws; the array is sized from size as the second call leaves it.
            var buffer = Marshal.AllocHGlobal((int)size);
            try
            {
                rgbWrapper.GetEDID(input, buffer, ref size).ThrowIfError(rgbCapture.ComponentName);
                var edid = new byte[size];
                Marshal.Copy(buffer, edid, 0, (int)size);
                return edid;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// The desktop's screens are the outputs of the graphics card (of the first, or of a
        /// display adapter of unknown place when the hardware monitor knows none).
        /// </summary>
        private void InspectScreens(SystemDiagnostics diagnostics)
        {
            // Every screen becomes an output with its bounds as both desktop and visible
            // rectangle, and all are marked active and connected.
            var screens = Screen.AllScreens;
            // The bounding rectangle of all screens; InspectDesktop reads it from here.
            diagnostics.VideoWall.VideoWallSize = SystemInformation.VirtualScreen;
            var card = diagnostics.DeviceTree.FindAllCards<GraphicsCardDiagnostics>().FirstOrDefault();
            if (card == null)
            {
                card = new GraphicsCardDiagnostics { CardName = "Display adapter" };
                Place(diagnostics, card, null);
            }
            for (var index = 0; index < screens.Length; index++)
            {
                card.Outputs.Add(new OutputDiagnostics
                {
                    PortName = screens[index].DeviceName,
                    Index = index,
                    ScreenIndex = index,
                    IsActive = true,
                    IsConnected = true,
                    DesktopRectangle = screens[index].Bounds,
                    VisibleRectangle = screens[index].Bounds,
                });
            }
        }

        /// <summary>
        /// The whole desktop as PNG.
        /// </summary>
        private void InspectDesktop(SystemDiagnostics diagnostics)
        {
            var area = diagnostics.VideoWall.VideoWallSize;
            // With an empty rectangle nothing is captured and DesktopSnapshot is left unset.
            if (area.IsEmpty)
            {
                return;
            }
            // Initialised once and kept, like the other libraries.
            if (desktopCapture == null)
            {
                var factory = new DesktopCaptureFactory();
                factory.Initialise();
                desktopCapture = factory;
            }
            // The bitmap matches the virtual screen's size, and the area passed on keeps its
            // origin, which can be negative when a screen lies left of or above the primary.
            using (var bitmap = new Bitmap(area.Width, area.Height, PixelFormat.Format32bppRgb))
            using (var png = new MemoryStream())
            {
                // The capture is disposed before the PNG bytes are copied out; the bitmap and
                // stream outlive it.
                using (var capture = desktopCapture.CreateDesktopCapture(bitmap, area))
                {
                    capture.UpdateBitmap();
                    capture.SaveBitmap(png);
                }
                diagnostics.VideoWall.DesktopSnapshot = png.ToArray();
            }
        }

        private static void InspectEventLogs(SystemDiagnostics diagnostics)
        {
            // Each log is disposed after its entries are copied.
            foreach (var log in EventLog.GetEventLogs())
            {
                using (log)
                {
                    var entries = new List<EventLogEntry>();
                    // Walks from the newest entry back and stops at MaxEventLogEntries; a log of
                    // 1200 entries is read from index 1199 down to 700.
                    for (var index = log.Entries.Count - 1; index >= 0 && entries.Count < MaxEventLogEntries; index--)
                    {
                        var entry = log.Entries[index];
                        entries.Add(new EventLogEntry
                        {
                            DateTime = entry.TimeGenerated,
                            EntryType = entry.EntryType.ToString(),
                            Source = entry.Source,
                            InstanceId = entry.InstanceId,
                            Message = entry.Message,
                        });
                    }
                    // Keyed by the log's name, with the list newest first.
                    diagnostics.EventLogs[log.Log] = entries;
                }
            }
        }
    }
}
