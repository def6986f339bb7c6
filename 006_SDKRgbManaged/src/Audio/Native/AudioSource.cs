/*
 * Audio source kinds numbered from 1, so zero matches no member.
 */
namespace SDK.RgbManaged.Audio.Native
{
    public enum AudioSource
    {
        Sdi = 1,
        Hdmi = 2,
        Analogue = 3
    }
}
