/*
 * Names GPU card kinds; 0, the enum's default value, is generic.
 */
namespace SDK.HWMonitorManaged
{
    public enum GpuCardType
    {
        GPU_CARD_GENERIC = 0,
        GPU_CARD_149 = 1,
        GPU_CARD_170 = 2,
    }
}
