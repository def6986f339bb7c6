/*
 * Numbers GPU readings, including PCI card index, handle and model; the last counts them.
 */
namespace SDK.HWMonitorManaged
{
    public enum GpuParameter
    {
        GPU_TEMPERATURE = 0,
        GPU_FAN_SPEED = 1,
        GPU_CORE_VOLTAGE = 2,
        GPU_PCI_CARD_INDEX = 3,
        GPU_PCI_CARD_HANDLE = 4,
        GPU_CARD_MODEL = 5,
        GPU_NUM_SUPPORTED_PARAMETERS = 6,
    }
}
