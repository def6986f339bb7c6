/*
 * Describes one chassis as a disposable source of ChassisParameter readings. It exposes an index
 * plus PSU and EPROM information objects. It also holds live parameters for three fan speeds and
 * three temperatures (left, middle and right), the board temperature, and a set of supply
 * voltages.
 */
namespace SDK.HWMonitorEasy
{
    using System;
    using SDK.HWMonitorManaged;

    public interface IHardwareMonitorChassis : IHardwareMonitorParameterSource<ChassisParameter>, IDisposable
    {
        int Index { get; }

        ChassisPsuInformation PSUInformation { get; }

        ChassisEPROMInformation EPROMInformation { get; }

        IHardwareMonitorParameter<ChassisParameter> FanspeedLeft { get; }

        IHardwareMonitorParameter<ChassisParameter> FanspeedMiddle { get; }

        IHardwareMonitorParameter<ChassisParameter> FanspeedRight { get; }

        IHardwareMonitorParameter<ChassisParameter> TemperatureLeft { get; }

        IHardwareMonitorParameter<ChassisParameter> TemperatureMiddle { get; }

        IHardwareMonitorParameter<ChassisParameter> TemperatureRight { get; }

        IHardwareMonitorParameter<ChassisParameter> SBCTemperature { get; }

        /// <summary>
        /// Each voltage has its own parameter object, with its own current value, minimum and
        /// maximum.
        /// </summary>
        IHardwareMonitorParameter<ChassisParameter> Voltage3VSB { get; }

        IHardwareMonitorParameter<ChassisParameter> VoltageAVCC { get; }

        IHardwareMonitorParameter<ChassisParameter> VoltageBattery { get; }

        IHardwareMonitorParameter<ChassisParameter> VoltageCore1 { get; }

        IHardwareMonitorParameter<ChassisParameter> VoltageCore2 { get; }

        IHardwareMonitorParameter<ChassisParameter> VoltageMinus12 { get; }

        IHardwareMonitorParameter<ChassisParameter> VoltageMinus5 { get; }

        IHardwareMonitorParameter<ChassisParameter> VoltagePlus12 { get; }

        IHardwareMonitorParameter<ChassisParameter> VoltagePlus3_3 { get; }

        IHardwareMonitorParameter<ChassisParameter> VoltagePlus5 { get; }

        IHardwareMonitorParameter<ChassisParameter> VoltageVTT { get; }
    }
}
