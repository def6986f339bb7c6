/*
 * Describes one SQX card as a disposable source of SqxParameter readings. It holds its index, name
 * and live parameters for the board temperature, four core temperatures and PCI bus. It can also
 * report the card's PCI location.
 */
namespace SDK.HWMonitorEasy
{
    using System;
    using SDK.HWMonitorManaged;

    public interface IHardwareMonitorSQX : IHardwareMonitorParameterSource<SqxParameter>, IDisposable
    {
        int Index { get; }

        string Name { get; }

        IHardwareMonitorParameter<SqxParameter> BoardTemperature { get; }

        IHardwareMonitorParameter<SqxParameter> CPU1Temperature { get; }

        IHardwareMonitorParameter<SqxParameter> CPU2Temperature { get; }

        IHardwareMonitorParameter<SqxParameter> CPU3Temperature { get; }

        IHardwareMonitorParameter<SqxParameter> CPU4Temperature { get; }

        IHardwareMonitorParameter<SqxParameter> PCIBus { get; }

        HardwareMonitorPCILocation GetLocation();
    }
}
