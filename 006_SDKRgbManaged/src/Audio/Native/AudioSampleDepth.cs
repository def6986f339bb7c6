/*
 * Sample depth options whose values are the bits per sample.
 */
namespace SDK.RgbManaged.Audio.Native
{
    public enum AudioSampleDepth
    {
        SampleDepth16 = 16,
        SampleDepth24 = 24
    }
}
