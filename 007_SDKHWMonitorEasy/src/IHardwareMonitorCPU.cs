/*
 * Describes one CPU as a disposable source of CpuParameter readings, with its index and live
 * temperature, fan speed and core voltage parameters.
 */
namespace SDK.HWMonitorEasy
{
    using System;
    using SDK.HWMonitorManaged;

    public interface IHardwareMonitorCPU : IHardwareMonitorParameterSource<CpuParameter>, IDisposable
    {
        int Index { get; }

        IHardwareMonitorParameter<CpuParameter> Temperature { get; }

        IHardwareMonitorParameter<CpuParameter> FanSpeed { get; }

        IHardwareMonitorParameter<CpuParameter> CoreVoltage { get; }
    }
}
