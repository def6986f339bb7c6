/*
 * Drives HardwareMonitorManaged over NativeWrapper with a machine description written under the
 * HWMONITOR_MACHINE name. The areas covered are loading and freeing, platform and device
 * locations, device handles and their parameters, SQX and Vision boards, native error codes,
 * status callbacks, the watchdog and empty PSU and EPROM records. Load must run before any query,
 * and chassis, CPU and GPU handles are opened from the monitor and disposed before it. Each test
 * asserts values taken straight from the Machine text.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using SDK.HWMonitorManaged;
using SDK.HWMonitorManaged.Native;
using Xunit;

namespace DiagnosticSuite.Tests.HWMonitor
{
    public class HardwareMonitorManagedTests
    {
        /// <summary>
        /// Each line is a setting or opens a section. A parameter line gives a current reading and
        /// then, where present, a minimum and a maximum, as the asserts read 52000, 10 and 95000
        /// from CPU_TEMPERATURE. The second chassis has an all-zero psu line and no eprom line.
        /// </summary>
        private const string Machine = @"
platform 7
watchdog 1 60
gpus-per-card 2
gpu-card-type 2
location 1 3 0 2 1
chassis
TEMP_LEFT 38000 0 70000
chassis
psu 0 0 0 0 0 0 0
cpu
CPU_TEMPERATURE 52000 10 95000
gpu
GPU_FAN_SPEED 1800 0 4000
gpu
sqx SQX one
SQX_PCI_BUS 4
vision Vision one
VISION_TYPE 3
";

        /// <summary>
        /// Creates the managed monitor over the native wrapper and loads the library, which every
        /// other call needs first.
        /// </summary>
        private static HardwareMonitorManaged Load()
        {
            var monitor = new HardwareMonitorManaged(new NativeWrapper());
            monitor.Load();
            return monitor;
        }

        [Fact]
        public void LoadsAndFreesTheLibrary()
        {
            using (new StandInFile("HWMONITOR_MACHINE", Machine))
            {
                var monitor = Load();
                Assert.True(monitor.IsLibraryLoaded);
                // Dispose is called twice, and the second call must not throw.
                monitor.Dispose();
                monitor.Dispose();
            }
        }

        [Fact]
        public void ReportsThePlatformAndLogicalDeviceLocations()
        {
            using (new StandInFile("HWMONITOR_MACHINE", Machine))
            using (var monitor = Load())
            {
                // The platform number in the text maps to ASROCK_IMB194D_ITX.
                Assert.Equal(SupportedPlatform.ASROCK_IMB194D_ITX, monitor.GetPlatformType());
                // The location line maps logical (1, 3) to chassis 0, slot 2, order 1; a pair it
                // does not list returns false.
                Assert.True(monitor.GetLogicalDeviceLocation(1, 3, out var chassis, out var slot, out var order));
                Assert.Equal((0, 2, 1), (chassis, slot, order));
                Assert.False(monitor.GetLogicalDeviceLocation(9, 9, out _, out _, out _));
            }
        }

        [Fact]
        public void OpensDevicesAndReadsTheirParameters()
        {
            using (new StandInFile("HWMONITOR_MACHINE", Machine))
            using (var monitor = Load())
            {
                // Two chassis sections give a count of 2; chassis handles are opened with the
                // platform type.
                Assert.Equal(2, monitor.GetChassisCount());
                using (var chassis = monitor.OpenChassis(0, monitor.GetPlatformType()))
                {
                    Assert.True(monitor.IsChassisParameterSupported(chassis, ChassisParameter.TEMP_LEFT));
                    // FAN_LEFT has no line in the first chassis, so it is unsupported.
                    Assert.False(monitor.IsChassisParameterSupported(chassis, ChassisParameter.FAN_LEFT));
                    Assert.Equal(38000, monitor.GetChassisParameter(chassis, ChassisParameter.TEMP_LEFT));
                    Assert.Equal(70000, monitor.GetChassisParameterMaximum(chassis, ChassisParameter.TEMP_LEFT));
                }
                Assert.Equal(1, monitor.GetCpuCount());
                using (var cpu = monitor.OpenCpu(0))
                {
                    Assert.True(monitor.IsCpuParameterSupported(cpu, CpuParameter.CPU_TEMPERATURE));
                    Assert.Equal(52000, monitor.GetCpuParameter(cpu, CpuParameter.CPU_TEMPERATURE));
                    // The minimum 10 is the middle value of the CPU_TEMPERATURE line.
                    Assert.Equal(10, monitor.GetCpuParameterMinimum(cpu, CpuParameter.CPU_TEMPERATURE));
                    Assert.Equal(95000, monitor.GetCpuParameterMaximum(cpu, CpuParameter.CPU_TEMPERATURE));
                }
                // The GPU count comes from the two gpu sections, while the per-card count and card
                // type come from their own lines.
                Assert.Equal(2, monitor.GetGpuCount());
                Assert.Equal(2, monitor.GetNumberGpuPerCard());
                Assert.Equal(GpuCardType.GPU_CARD_170, monitor.GetGpuCardType());
                using (var gpu = monitor.OpenGpu(0))
                {
                    Assert.True(monitor.IsGpuParameterSupported(gpu, GpuParameter.GPU_FAN_SPEED));
                    Assert.Equal(1800, monitor.GetGpuParameter(gpu, GpuParameter.GPU_FAN_SPEED));
                    Assert.Equal(4000, monitor.GetGpuParameterMaximum(gpu, GpuParameter.GPU_FAN_SPEED));
                    Assert.Equal(0, monitor.GetGpuParameterMinimum(gpu, GpuParameter.GPU_FAN_SPEED));
                }
            }
        }

        [Fact]
        public void ReadsSqxAndVisionBoards()
        {
            using (new StandInFile("HWMONITOR_MACHINE", Machine))
            using (var monitor = Load())
            {
                // SQX and Vision boards are read by index without opening a handle.
                Assert.Equal(1, monitor.GetSqxCount());
                Assert.Equal("SQX one", monitor.GetSqxName(0));
                Assert.Equal(4, monitor.GetSqxParameter(0, SqxParameter.SQX_PCI_BUS));
                Assert.Equal(1, monitor.GetVisionCount());
                Assert.Equal("Vision one", monitor.GetVisionName(0));
                Assert.Equal(3, monitor.GetVisionParameter(0, VisionParameter.VISION_TYPE));
            }
        }

        [Fact]
        public void ANativeErrorBecomesAnExceptionWithItsCode()
        {
            using (new StandInFile("HWMONITOR_MACHINE", Machine))
            using (var monitor = Load())
            {
                // There is only one CPU, so index 5 fails in native code and comes back as
                // HardwareMonitorException. ErrorCode is the same code as an int, and RaisedBy
                // names the monitor's component.
                var outOfRange = Assert.Throws<HardwareMonitorException>(() => monitor.OpenCpu(5));
                Assert.Equal(HWMonitorErrorCode.INVALID_INDEX, outOfRange.HardwareErrorCode);
                Assert.Equal((int)HWMonitorErrorCode.INVALID_INDEX, outOfRange.ErrorCode);
                Assert.Equal(monitor.ComponentName, outOfRange.RaisedBy);
                var stream = new MemoryStream();
                // A round trip through BinaryFormatter must keep the message, both codes and
                // RaisedBy, so the exception must serialize its own fields.
                new BinaryFormatter().Serialize(stream, outOfRange);
                stream.Position = 0;
                var copy = (HardwareMonitorException)new BinaryFormatter().Deserialize(stream);
                Assert.Equal((outOfRange.Message, outOfRange.ErrorCode, outOfRange.RaisedBy, outOfRange.HardwareErrorCode), (copy.Message, copy.ErrorCode, copy.RaisedBy, copy.HardwareErrorCode));
                // SQX_BOARD_TEMPERATURE has no line in this text's sqx section, so reading it
                // raises INVALID_PARAM rather than returning a value.
                var unsupported = Assert.Throws<HardwareMonitorException>(() => monitor.GetSqxParameter(0, SqxParameter.SQX_BOARD_TEMPERATURE));
                Assert.Equal(HWMonitorErrorCode.INVALID_PARAM, unsupported.HardwareErrorCode);
            }
        }

        [Fact]
        public void CallsAStatusCallbackWhenAReadingChanges()
        {
            using (var file = new StandInFile("HWMONITOR_MACHINE", Machine))
            using (var monitor = Load())
            using (var cpu = monitor.OpenCpu(0))
            {
                var fired = new ManualResetEventSlim();
                var newValue = 0;
                // Parameters and callbacks are passed as matching arrays, one callback per
                // parameter.
                monitor.RegisterCpuStatusCB(cpu, new[] { CpuParameter.CPU_TEMPERATURE }, new CpuStatusUpdatedDelegate[]
                {
                    (handle, parameter, value, userData) => { newValue = value; fired.Set(); return HWMonitorErrorCode.NO_ERROR; }
                });

                // Rewriting the file with a new CPU temperature triggers the callback, which may
                // run on another thread, hence the event and the five-second wait.
                file.Write(Machine.Replace("CPU_TEMPERATURE 52000", "CPU_TEMPERATURE 57000"));

                Assert.True(fired.Wait(TimeSpan.FromSeconds(5)));
                Assert.Equal(57000, newValue);
                // A parameter array and a callback array of different lengths are rejected with
                // ArgumentException.
                Assert.Throws<ArgumentException>(() => monitor.RegisterCpuStatusCB(cpu, new CpuParameter[1], new CpuStatusUpdatedDelegate[0]));
            }
        }

        [Fact]
        public void KeepsTheWatchdogDefaultsAndStatus()
        {
            using (new StandInFile("HWMONITOR_MACHINE", Machine))
            using (var monitor = Load())
            {
                // The defaults come from the watchdog line; SetWatchdogStatus changes the status
                // that GetWatchdogStatus reads back.
                monitor.GetWatchdogDefaults(out var status, out var timeout);
                Assert.True(status);
                Assert.Equal(60, timeout);
                monitor.SetWatchdogStatus(false, 90);
                monitor.GetWatchdogStatus(out status, out timeout);
                Assert.False(status);
                Assert.Equal(90, timeout);
            }
        }

        [Fact]
        public void AnAllZeroPsuRecordAndAnEmptyEpromGiveNull()
        {
            using (new StandInFile("HWMONITOR_MACHINE", Machine))
            using (var monitor = Load())
            using (var chassis = monitor.OpenChassis(1, SupportedPlatform.GENERIC_PLATFORM))
            {
                // Chassis 1 is opened with GENERIC_PLATFORM. Its psu line is all zeros and it has
                // no eprom line, and both lookups give null instead of an empty record.
                Assert.Null(monitor.GetChassisPsuInformation(chassis));
                Assert.Null(monitor.GetChassisEEPROMInformation(chassis));
            }
        }
    }
}
