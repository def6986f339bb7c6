/*
 * H.264 levels as ordinals counted from 1, not as level numbers, so H264Level31 is 10 and
 * H264Level51 is 16, while UnknownLevel is 0.
 */
namespace SDK.RgbManaged.Encode.Native
{
    public enum EncodeLevel
    {
        UnknownLevel = 0,
        H264Level1 = 1,
        H264Level1B = 2,
        H264Level11 = 3,
        H264Level12 = 4,
        H264Level13 = 5,
        H264Level2 = 6,
        H264Level21 = 7,
        H264Level22 = 8,
        H264Level3 = 9,
        H264Level31 = 10,
        H264Level32 = 11,
        H264Level4 = 12,
        H264Level41 = 13,
        H264Level42 = 14,
        H264Level5 = 15,
        H264Level51 = 16
    }
}
