/*
 * Numbers chassis power-supply readings 0 to 5; member 6 counts them and names no reading.
 */
namespace SDK.HWMonitorManaged
{
    public enum ChassisPsuParameter
    {
        CHASSIS_PSU_TEMPERATURE = 0,
        CHASSIS_PSU_VOLTAGE_PLUS_12 = 1,
        CHASSIS_PSU_VOLTAGE_PLUS_3_3 = 2,
        CHASSIS_PSU_VOLTAGE_5VSB = 3,
        CHASSIS_PSU_VOLTAGE_PLUS_5 = 4,
        CHASSIS_PSU_VOLTAGE_PLUS_1_8 = 5,
        CHASSIS_PSU_NUM_SUPPORTED_PARAMETERS = 6,
    }
}
