/*
 * Numbers three CPU readings; CPU_NUM_SUPPORTED_PARAMETERS, 3, counts them.
 */
namespace SDK.HWMonitorManaged
{
    public enum CpuParameter
    {
        CPU_TEMPERATURE = 0,
        CPU_FAN_SPEED = 1,
        CPU_CORE_VOLTAGE = 2,
        CPU_NUM_SUPPORTED_PARAMETERS = 3,
    }
}
