/*
 * Sample rates where each value is the rate itself in hertz.
 */
namespace SDK.RgbManaged.Audio.Native
{
    public enum AudioSampleRate
    {
        SampleRate32000 = 32000,
        SampleRate44100 = 44100,
        SampleRate48000 = 48000,
        SampleRate96000 = 96000
    }
}
