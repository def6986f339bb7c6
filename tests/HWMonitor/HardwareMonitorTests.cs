/*
 * Checks HardwareMonitor, whose Initialize fills lists of chassis, CPU, GPU, SQX and Vision
 * objects from the machine text written under the HWMONITOR_MACHINE name. The tests cover readings
 * and their limits, readings treated as absent, PCI locations, PSU and EPROM records, and change
 * events raised when the file is rewritten. They also cover disposal and the refresh-rate
 * settings. Initialize must run before any list is read, and disposing the monitor disposes every
 * component it created.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using SDK.HWMonitorEasy;
using SDK.HWMonitorManaged;
using Xunit;

namespace DiagnosticSuite.Tests.HWMonitor
{
    public class HardwareMonitorTests
    {
        /// <summary>
        /// The second GPU has no GPU_PCI_CARD_HANDLE line, and the second chassis has no psu or
        /// eprom line; the asserts below rely on these gaps.
        /// </summary>
        internal const string Machine = @"
platform 5
chassis
FAN_LEFT 2400 500 5000
FAN_MIDDLE 0 0 5000
TEMP_LEFT 38000 0 70000
psu 41.7 12.05 3.31 5.02 5.01 1.81 0
eprom 1.2a 0x50 1 5000 800 128 40
chassis
TEMP_SBC 45000 0 90000
cpu
CPU_TEMPERATURE 52000 0 95000
gpu
GPU_TEMPERATURE 61000 0 95000
GPU_PCI_CARD_HANDLE 0x0118 0 65535
gpu
GPU_TEMPERATURE 63000 0 95000
sqx SQX one
SQX_BOARD_TEMPERATURE 50000
SQX_BOARD_MAX_TEMPERATURE 85000
SQX_BOARD_MIN_TEMPERATURE 1
SQX_PCI_BUS 4
vision Vision one
VISION_TEMPERATURE 47
VISION_MAX_TEMPERATURE 90
VISION_MIN_TEMPERATURE 1
VISION_PCI_INFO 0x00050002
";

        [Fact]
        public void InitializeFindsEveryDeviceWithItsReadings()
        {
            using (new StandInFile("HWMONITOR_MACHINE", Machine))
            using (var monitor = new HardwareMonitor())
            {
                monitor.Initialize();

                // The platform number in the text maps to ASROCK_Z97E_ITX.
                Assert.Equal(SupportedPlatform.ASROCK_Z97E_ITX, monitor.Platform);
                Assert.Equal(2, monitor.Chassis.Count);
                Assert.Single(monitor.CPUs);
                Assert.Equal(2, monitor.GPUs.Count);
                var chassis = monitor.Chassis[0];
                // Each reading carries Current, Minimum and Maximum from its line, here 2400, 500
                // and 5000.
                Assert.Equal(2400, chassis.FanspeedLeft.Current);
                Assert.Equal(500, chassis.FanspeedLeft.Minimum);
                Assert.Equal(5000, chassis.FanspeedLeft.Maximum);
                Assert.Equal(45000, monitor.Chassis[1].SBCTemperature.Current);
                Assert.Equal(52000, monitor.CPUs[0].Temperature.Current);
                Assert.Equal(63000, monitor.GPUs[1].Temperature.Current);
                Assert.Equal("SQX one", monitor.SQX.Single().Name);
                // The SQX maximum comes from its own SQX_BOARD_MAX_TEMPERATURE line rather than
                // from a third value.
                Assert.Equal(85000, monitor.SQX[0].BoardTemperature.Maximum);
                // Vision temperatures are reported in degrees and scaled to thousandths.
                Assert.Equal(47000, monitor.Vision.Single().Temperature.Current);
                Assert.Equal(90000, monitor.Vision[0].Temperature.Maximum);
            }
        }

        [Fact]
        public void AZeroOrUnsupportedReadingGivesNoParameter()
        {
            using (new StandInFile("HWMONITOR_MACHINE", Machine))
            using (var monitor = new HardwareMonitor())
            {
                monitor.Initialize();

                Assert.Null(monitor.Chassis[0].FanspeedMiddle); // supported, reads 0
                Assert.Null(monitor.Chassis[0].FanspeedRight);  // not supported
                // The text has no CPU fan line and no SQX CPU1 temperature line, so both
                // parameters are null.
                Assert.Null(monitor.CPUs[0].FanSpeed);
                Assert.Null(monitor.SQX[0].CPU1Temperature);
            }
        }

        [Fact]
        public void LocatesGraphicsSqxAndVisionCards()
        {
            using (new StandInFile("HWMONITOR_MACHINE", Machine))
            using (var monitor = new HardwareMonitor())
            {
                monitor.Initialize();

                // The first GPU's location is taken from its GPU_PCI_CARD_HANDLE line, the SQX one
                // from its bus and the Vision one from VISION_PCI_INFO.
                Assert.Equal(new HardwareMonitorPCILocation(1, 3, 0), monitor.GPUs[0].GetLocation());
                Assert.Equal(new HardwareMonitorPCILocation(), monitor.GPUs[1].GetLocation()); // no card handle
                Assert.Equal(new HardwareMonitorPCILocation(4), monitor.SQX[0].GetLocation());
                Assert.Equal(new HardwareMonitorPCILocation(5, 2), monitor.Vision[0].GetLocation());
            }
            // An SQX card on bus 0: the reading counts as unsupported, so the place is unknown.
            using (new StandInFile("HWMONITOR_MACHINE", Machine.Replace("SQX_PCI_BUS 4", "SQX_PCI_BUS 0")))
            using (var monitor = new HardwareMonitor())
            {
                monitor.Initialize();
                Assert.Equal(new HardwareMonitorPCILocation(), monitor.SQX[0].GetLocation());
            }
        }

        [Fact]
        public void ReadsChassisPsuAndEprom()
        {
            using (new StandInFile("HWMONITOR_MACHINE", Machine))
            using (var monitor = new HardwareMonitor())
            {
                monitor.Initialize();

                var psu = monitor.Chassis[0].PSUInformation;
                // Each psu value is multiplied by 1000 into a whole number: 41.7 becomes 41700,
                // 12.05 becomes 12050 and 1.81 becomes 1810.
                Assert.Equal(41700, psu.Temperature);
                Assert.Equal(12050, psu.VoltagePlus12);
                Assert.Equal(1810, psu.VoltagePlus1_8);
                var eprom = monitor.Chassis[0].EPROMInformation;
                // Only the start of the revision is checked, against the first field of the eprom
                // line.
                Assert.StartsWith("1.2a", eprom.PlxRomRevision);
                // The fan connections come from the eprom line: left and right are connected,
                // middle is not.
                Assert.True(eprom.IsLeftFanConnected);
                Assert.False(eprom.IsMiddleFanConnected);
                Assert.True(eprom.IsRightFanConnected);
                // MaxRpm is 5000 and MinPwm is 40, the fourth and last fields of the eprom line.
                Assert.Equal(5000, eprom.MaxRpm);
                Assert.Equal(40, eprom.MinPwm);
                // The second chassis has no PSU or EPROM record.
                Assert.Null(monitor.Chassis[1].PSUInformation);
                Assert.Null(monitor.Chassis[1].EPROMInformation);
            }
        }

        [Fact]
        public void AChangedReadingRaisesParameterChangedAndPropertyChanged()
        {
            using (var file = new StandInFile("HWMONITOR_MACHINE", Machine))
            using (var monitor = new HardwareMonitor())
            {
                monitor.Initialize();
                var chassis = monitor.Chassis[0];
                var changed = new ManualResetEventSlim();
                var currentChanged = new ManualResetEventSlim();
                HardwareMonitorParameterChangedEventArgs<ChassisParameter> change = null;
                // Two notifications are watched: the chassis-level ParameterChanged event and
                // PropertyChanged for Current on the TemperatureLeft parameter itself.
                chassis.ParameterChanged += (sender, args) => { change = args; changed.Set(); };
                chassis.TemperatureLeft.PropertyChanged += (sender, args) =>
                {
                    if (args.PropertyName == nameof(IHardwareMonitorParameter<ChassisParameter>.Current))
                        currentChanged.Set();
                };

                // Rewriting the file is what changes the reading; the events may arrive on another
                // thread, so each is waited for up to five seconds.
                file.Write(Machine.Replace("TEMP_LEFT 38000", "TEMP_LEFT 41000"));

                Assert.True(changed.Wait(TimeSpan.FromSeconds(5)));
                Assert.True(currentChanged.Wait(TimeSpan.FromSeconds(5)));
                Assert.Equal(ChassisParameter.TEMP_LEFT, change.Parameter);
                Assert.Equal(41000, change.NewValue);
                // Current is read live.
                Assert.Equal(41000, chassis.TemperatureLeft.Current);
            }
        }

        [Fact]
        public void DisposeClosesTheComponentsAndFreesTheLibrary()
        {
            using (new StandInFile("HWMONITOR_MACHINE", Machine))
            {
                var monitor = new HardwareMonitor();
                monitor.Initialize();
                // The chassis are disposed by hand first and the monitor twice after that, so
                // disposing an already disposed component or monitor must not throw.
                foreach (var chassis in monitor.Chassis)
                    chassis.Dispose();
                monitor.Dispose();
                monitor.Dispose();

                // IsDisposed is read from the concrete classes, hence the casts from the list item
                // types.
                Assert.All(monitor.Chassis, chassis => Assert.True(((HardwareMonitorChassis)chassis).IsDisposed));
                Assert.True(((HardwareMonitorCPU)monitor.CPUs[0]).IsDisposed);
                Assert.All(monitor.GPUs, gpu => Assert.True(((HardwareMonitorGPU)gpu).IsDisposed));
            }
        }

        [Fact]
        public void SettingsKeepAOneSecondFloor()
        {
            var settings = new HardwareMonitorSettings();
            // Refresh rates are kept per parameter, across the chassis, CPU and GPU parameter
            // enums.
            settings.SetRefreshRate(CpuParameter.CPU_TEMPERATURE, TimeSpan.FromMilliseconds(200));
            settings.SetRefreshRate(GpuParameter.GPU_TEMPERATURE, TimeSpan.FromSeconds(2.5));

            // 200 ms is raised to the one-second floor, 2.5 s is kept, and FAN_LEFT, never set,
            // reads as one second.
            Assert.Equal(TimeSpan.FromSeconds(1), settings.GetRefreshRate(CpuParameter.CPU_TEMPERATURE));
            Assert.Equal(TimeSpan.FromSeconds(2.5), settings.GetRefreshRate(GpuParameter.GPU_TEMPERATURE));
            Assert.Equal(TimeSpan.FromSeconds(1), settings.GetRefreshRate(ChassisParameter.FAN_LEFT));
        }
    }
}
