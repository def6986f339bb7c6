/*
 * Describes one live reading: its parameter id, current value and bounds, with property change
 * notification.
 */
namespace SDK.HWMonitorEasy
{
    using System.ComponentModel;

    public interface IHardwareMonitorParameter<out ParamT> : INotifyPropertyChanged
    {
        ParamT Parameter { get; }

        int Current { get; }

        int Minimum { get; }

        int Maximum { get; }
    }
}
