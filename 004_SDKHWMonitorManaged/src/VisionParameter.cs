/*
 * Numbers vision-device readings read by GetVisionParameter; member 6 counts the six before it.
 */
namespace SDK.HWMonitorManaged
{
    public enum VisionParameter
    {
        VISION_TEMPERATURE = 0,
        VISION_PCI_BUS = 1,
        VISION_TYPE = 2,
        VISION_MAX_TEMPERATURE = 3,
        VISION_MIN_TEMPERATURE = 4,
        VISION_PCI_INFO = 5,
        VISION_NUM_SUPPORTED_PARAMETERS = 6,
    }
}
