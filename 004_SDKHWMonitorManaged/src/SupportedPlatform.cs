/*
 * Identifies the board platform reported by GetPlatformType; 0 means generic, and the other codes
 * run from 0x1 to 0xA.
 */
namespace SDK.HWMonitorManaged
{
    public enum SupportedPlatform
    {
        GENERIC_PLATFORM = 0,

        PORTWELL_8913_SBC = 0x1,
        PORTWELL_8914_SBC = 0x2,
        PORTWELL_8110_SBC = 0x3,
        PORTWELL_8120_SBC = 0x4,
        ASROCK_Z97E_ITX = 0x5,

        PORTWELL_WADE_8017 = 0x6,
        ASROCK_IMB194D_ITX = 0x7,
        ASROCK_Z170M_ITX = 0x8,
        PORTWELL_8113_SBC = 0x9,
        ADVANTECH_PCE_9228 = 0xA
    }
}
