/*
 * Describes one vision device as a disposable source of VisionParameter readings. It holds its
 * index, name and live temperature, type, PCI bus and PCI info parameters, and can report its PCI
 * location.
 */
namespace SDK.HWMonitorEasy
{
    using System;
    using SDK.HWMonitorManaged;

    public interface IHardwareMonitorVision : IHardwareMonitorParameterSource<VisionParameter>, IDisposable
    {
        int Index { get; }

        string Name { get; }

        IHardwareMonitorParameter<VisionParameter> Temperature { get; }

        IHardwareMonitorParameter<VisionParameter> Type { get; }

        IHardwareMonitorParameter<VisionParameter> PCIBus { get; }

        IHardwareMonitorParameter<VisionParameter> PCIInfo { get; }

        HardwareMonitorPCILocation GetLocation();
    }
}
