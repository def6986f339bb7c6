/*
 * Tests the system inspector end to end on device description files named through environment
 * variables. Machine lists the platform, PCI locations, two chassis, a CPU, a GPU and a Vision
 * card. Card lists one capture card with a DVI input that carries a signal and an EDID, plus a VGA
 * input with no signal. The tests cover every collected section, the empty result when no files
 * are named, the EDID decoder, and a client fetching the same data from the server program over
 * WCF.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Diagnostics.Inspectors;
using Diagnostics.Inspectors.Edid;
using Diagnostics.Model;
using Diagnostics.Services;
using SDK.Shared.Rgb;
using Xunit;

namespace DiagnosticSuite.Tests.Diagnostics
{
    /// <summary>
    /// The collector on the stand-ins, under Xvfb, and the server that carries its diagnostics.
    /// </summary>
    public class CollectorTests
    {
        /// <summary>
        /// Reading lines give a name and then current, minimum and maximum, so FAN_LEFT 2400 is
        /// read back as LeftFanSpeed 2400. Each chassis line starts the next chassis, which is why
        /// the two get indices 0 and 1 in order.
        /// </summary>
        internal const string Machine = @"
platform 5
location 1 3 0 2 0
location 5 2 1 4 0
chassis
FAN_LEFT 2400 500 5000
TEMP_LEFT 38000 0 70000
TEMP_SBC 45000 0 90000
VOLTAGE_PLUS12 12050 11400 12600
psu 41.7 12.05 3.31 5.02 5.01 1.81 0
chassis
TEMP_RIGHT 36000 0 70000
cpu
CPU_TEMPERATURE 52000 0 95000
gpu
GPU_TEMPERATURE 61000 0 95000
GPU_PCI_CARD_HANDLE 0x0118 0 65535
vision Vision AV
VISION_TEMPERATURE 47
VISION_MAX_TEMPERATURE 90
VISION_MIN_TEMPERATURE 1
VISION_PCI_INFO 0x00050002
";

        /// <summary>
        /// Reads edid.hex from the test output directory: bytes written as hexadecimal and
        /// separated by single spaces.
        /// </summary>
        internal static readonly byte[] Edid = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "edid.hex")).Split(' ').Select(b => Convert.ToByte(b, 16)).ToArray();

        /// <summary>
        /// The EDID bytes are written back as lowercase two-digit hex joined by spaces, so the card
        /// file holds the same bytes that Edid holds.
        /// </summary>
        internal static string Card => "card 1 edid\ninput dvi\nsignal SingleLinkDvi 1920 1080 60\nedid " + string.Join(" ", Edid.Select(b => b.ToString("x2"))) + "\ninput vga\nsignal NoSignal\n";

        [Fact]
        public void CollectsThisMachineFromEverySource()
        {
            var logs = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // Mono's local event log is sent to a fresh temporary folder, so the entries written
            // below land in a store that the test deletes at the end.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + logs);
            using (new StandInFile("HWMONITOR_MACHINE", Machine))
            using (new StandInFile("RGBEASY_CARD", Card))
            using (var inspector = new SystemInspector())
            {
                // The source is created only when missing, because CreateEventSource throws for a
                // source that already exists.
                if (!EventLog.SourceExists("DiagnosticsTest"))
                    EventLog.CreateEventSource("DiagnosticsTest", "Application");
                EventLog.WriteEntry("DiagnosticsTest", "first");
                EventLog.WriteEntry("DiagnosticsTest", "second");

                var diagnostics = inspector.Collect();

                Assert.Equal(Environment.MachineName, diagnostics.Hardware.Machine.ComputerName);
                Assert.True(diagnostics.Hardware.Machine.MemoryInBytes > 0);
                Assert.Equal("ASROCK_Z97E_ITX", diagnostics.Hardware.Machine.Motherboard.Model);
                // These come from the first chassis' TEMP_SBC and VOLTAGE_PLUS12 lines, kept
                // unscaled.
                Assert.Equal(45000f, diagnostics.Hardware.Machine.SbcTemperature);
                Assert.Equal(12050f, diagnostics.Hardware.Machine.VoltagePlus12);
                Assert.Equal(new[] { 52000f }, diagnostics.Hardware.Machine.ProcessorCoreTemperatures);

                var chassis = diagnostics.DeviceTree.Chassis;
                Assert.Equal(new[] { 0, 1 }, chassis.Select(c => c.Index));
                Assert.Equal(2400f, chassis[0].LeftFanSpeed);
                Assert.Equal(36000f, chassis[1].RightTemperature);
                // The first psu value, 41.7, arrives multiplied by 1000 as 41700.
                Assert.Equal(41700, chassis[0].PowerSupply.Temperature);

                var gpu = diagnostics.DeviceTree.FindCard<GraphicsCardDiagnostics>(0, 2);
                Assert.Equal(61000f, gpu.Temperature);
                var vision = diagnostics.DeviceTree.FindCard<CaptureCardDiagnostics>(1, 4);
                Assert.Equal("Vision AV", vision.CardName);
                // VISION_TEMPERATURE 47 comes out as 47000, whereas the GPU's 61000 stays
                // unchanged.
                Assert.Equal(47000f, vision.Temperature);

                var input = vision.Inputs[0];
                Assert.Equal(SignalType.SingleLinkDvi, input.SignalType);
                // Comparing a tuple checks all three signal values in one assertion.
                Assert.Equal((1920, 1080, 60f), (input.CurrentSignal.HorizontalActive, input.CurrentSignal.VerticalActive, input.CurrentSignal.RefreshRate));
                Assert.Equal("WALL MONITOR", input.Edid.DisplayName);
                Assert.True(input.ShouldHaveEdid);
                // The VGA input has no edid line in the card text, so it has no EDID and is not
                // expected to have one.
                Assert.Null(vision.Inputs[1].Edid);
                Assert.False(vision.Inputs[1].ShouldHaveEdid);

                Assert.Equal(new System.Drawing.Rectangle(0, 0, 1280, 1024), diagnostics.VideoWall.VideoWallSize);
                Assert.Equal(1280, gpu.Outputs.Single().DesktopRectangle.Value.Width);
                // A PNG file always begins with 0x89 followed by "PNG", so this checks that the
                // desktop snapshot is PNG-encoded.
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, diagnostics.VideoWall.DesktopSnapshot.Take(4));

                // Entries are listed newest first, so "second" comes before "first".
                Assert.Equal(new[] { "second", "first" }, diagnostics.EventLogs["Application"].Take(2).Select(entry => entry.Message));
            }
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", null);
            Directory.Delete(logs, true);
        }

        [Fact]
        public void AnAbsentSourceLeavesItsPartEmpty()
        {
            // No machine or card file: an empty machine and a card without inputs.
            using (var inspector = new SystemInspector())
            {
                var diagnostics = inspector.Collect();

                // With no chassis lines there are no chassis, yet the machine name is still read
                // from the environment.
                Assert.Empty(diagnostics.DeviceTree.Chassis);
                Assert.Empty(diagnostics.DeviceTree.FindAllCards<CaptureCardDiagnostics>());
                Assert.Equal(Environment.MachineName, diagnostics.Hardware.Machine.ComputerName);
            }
        }

        [Fact]
        public void DecodesAnEdidAndRefusesACorruptOne()
        {
            var edid = EdidDecoder.Decode(Edid);

            Assert.Equal("WALL MONITOR", edid.DisplayName);
            Assert.Equal("SER12345", edid.DisplaySerial);
            Assert.Equal("1920x1080 @ 60 Hz", edid.RecommendedMode.ToString());
            // The list keeps duplicates: 1920x1080 @ 60 Hz appears twice.
            Assert.Equal(new[] { "640x480 @ 60 Hz", "800x600 @ 60 Hz", "1024x768 @ 60 Hz", "1280x1024 @ 60 Hz", "1920x1080 @ 60 Hz", "1920x1080 @ 60 Hz" },
                edid.SupportedModes.Select(mode => mode.ToString()));

            var corrupt = (byte[])Edid.Clone();
            // Flipping byte x into 255 - x changes the byte sum by an odd amount. An odd change
            // can never be a multiple of 256, so the block no longer sums to 0 mod 256 as an EDID
            // block must, and decoding returns null. An array cut to 100 bytes is refused as well.
            corrupt[100] ^= 0xFF;
            Assert.Null(EdidDecoder.Decode(corrupt));
            Assert.Null(EdidDecoder.Decode(Edid.Take(100).ToArray()));
        }

        internal static int FreePort()
        {
            // Port 0 lets the operating system choose a free port. The listener is stopped right
            // away so the server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Starts the server program on the stand-in files and waits until it serves.
        /// </summary>
        internal static Process StartServer(int port, string machineFile, string cardFile)
        {
            var server = ProgramRunner.Start("DiagnosticsServer.exe", $"--port {port}", info =>
            {
                info.EnvironmentVariables["HWMONITOR_MACHINE"] = machineFile;
                info.EnvironmentVariables["RGBEASY_CARD"] = cardFile;
            });
            string line;
            // Lines are skipped until the server prints one starting with "Serving". If output
            // ends first, line is null and the assertion below fails.
            while ((line = server.StandardOutput.ReadLine()) != null && !line.StartsWith("Serving"))
            {
            }
            Assert.NotNull(line);
            return server;
        }

        [Fact]
        public void AClientFetchesDiagnosticsFromTheServer()
        {
            using (var machine = new StandInFile("HWMONITOR_MACHINE", Machine))
            using (var card = new StandInFile("RGBEASY_CARD", Card))
            {
                var port = FreePort();
                var server = StartServer(port, machine.Path, card.Path);
                try
                {
                    // The client builds its endpoint from DiagnosticsService's binding and its
                    // address for this host name and port.
                    var factory = new ChannelFactory<IDiagnosticsService>(DiagnosticsService.CreateBinding(), new EndpointAddress(DiagnosticsService.Address(Dns.GetHostName(), port)));
                    var diagnostics = factory.CreateChannel().GetDiagnostics();
                    factory.Close();

                    Assert.Equal(Environment.MachineName, diagnostics.Hardware.Machine.ComputerName);
                    Assert.Equal(2400f, diagnostics.DeviceTree.Chassis[0].LeftFanSpeed);
                    var input = diagnostics.DeviceTree.FindAllCards<CaptureCardDiagnostics>().Single().Inputs[0];
                    Assert.Equal(SignalType.SingleLinkDvi, input.SignalType);
                    Assert.Equal("WALL MONITOR", input.Edid.DisplayName);
                }
                finally
                {
                    // The server is killed in finally, so it is stopped even when an assertion
                    // above fails.
                    server.Kill();
                    server.Dispose();
                }
            }
        }
    }
}
