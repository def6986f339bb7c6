/*
 * H.264 profiles numbered from 1, with Unknown as 0.
 */
namespace SDK.RgbManaged.Encode.Native
{
    public enum EncodeProfile
    {
        Unknown = 0,
        H264Baseline = 1,
        H264Main = 2,
        H264Extended = 3,
        H264High = 4
    }
}
