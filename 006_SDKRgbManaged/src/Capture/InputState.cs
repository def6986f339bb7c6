/*
 * Open or closed state of an input, with Open as the zero default value.
 */
namespace SDK.RgbManaged.Capture
{
    public enum InputState
    {
        Open = 0,
        Closed = 1,
    }
}
