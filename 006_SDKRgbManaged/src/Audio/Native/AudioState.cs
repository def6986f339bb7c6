/*
 * Two audio states, with Stop as the type's zero default.
 */
namespace SDK.RgbManaged.Audio.Native
{
    public enum AudioState
    {
        Stop = 0,
        Aquire = 1,
    }
}
