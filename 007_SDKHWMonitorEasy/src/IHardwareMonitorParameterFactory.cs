/*
 * Builds a live parameter for one parameter id of a given source.
 */
namespace SDK.HWMonitorEasy
{
    public interface IHardwareMonitorParameterFactory
    {
        IHardwareMonitorParameter<ParamT> CreateParameter<ParamT>(IHardwareMonitorParameterSource<ParamT> source, ParamT param);
    }
}
