/*
 * Numbers SQX board readings: board and four core temperatures, their extremes, and the PCI bus;
 * member 10 counts the other ten.
 */
namespace SDK.HWMonitorManaged
{
    public enum SqxParameter
    {
        SQX_BOARD_TEMPERATURE = 0,
        SQX_CORE_CPU_1_TEMPERATURE = 1,
        SQX_CORE_CPU_2_TEMPERATURE = 2,
        SQX_CORE_CPU_3_TEMPERATURE = 3,
        SQX_CORE_CPU_4_TEMPERATURE = 4,
        SQX_BOARD_MAX_TEMPERATURE = 5,
        SQX_BOARD_MIN_TEMPERATURE = 6,
        SQX_CORE_CPU_MAX_TEMPERATURE = 7,
        SQX_CORE_CPU_MIN_TEMPERATURE = 8,
        SQX_PCI_BUS = 9,
        SQX_NUM_SUPPORTED_PARAMETERS = 10,
    }
}
