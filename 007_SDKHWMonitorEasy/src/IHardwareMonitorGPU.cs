/*
 * Describes one GPU as a disposable source of GpuParameter readings. It holds live parameters for
 * temperature, fan speed, core voltage and card identity values. It can also report the card's PCI
 * location.
 */
namespace SDK.HWMonitorEasy
{
    using System;
    using SDK.HWMonitorManaged;

    public interface IHardwareMonitorGPU : IHardwareMonitorParameterSource<GpuParameter>, IDisposable
    {
        int Index { get; }

        IHardwareMonitorParameter<GpuParameter> Temperature { get; }

        IHardwareMonitorParameter<GpuParameter> FanSpeed { get; }

        IHardwareMonitorParameter<GpuParameter> CoreVoltage { get; }

        IHardwareMonitorParameter<GpuParameter> CardIndex { get; }

        IHardwareMonitorParameter<GpuParameter> CardHandle { get; }

        IHardwareMonitorParameter<GpuParameter> CardModel { get; }

        HardwareMonitorPCILocation GetLocation();
    }
}
