/*
 * Channel layouts, where the value is the channel count, so Stereo is 2.
 */
namespace SDK.RgbManaged.Audio.Native
{
    public enum AudioChannels
    {
        Stereo = 2,
    }
}
