/*
 * Reads values and bounds for a parameter type, tells whether a parameter is supported, and raises
 * an event when a parameter changes.
 */
namespace SDK.HWMonitorEasy
{
    using System;

    public interface IHardwareMonitorParameterSource<ParamT>
    {
        event EventHandler<HardwareMonitorParameterChangedEventArgs<ParamT>> ParameterChanged;

        bool IsParameterSupported(ParamT param);

        int GetParameterValue(ParamT param);

        int GetParameterMaxValue(ParamT param);

        int GetParameterMinValue(ParamT param);
    }
}
