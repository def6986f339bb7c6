/*
 * Numbers each native callback kind from 0 to 7, with None set to ~0, every bit set, which is -1.
 */
using System;

namespace SDK.RgbManaged.Capture
{
    [Flags]
    public enum NativeEventHandlers
    {
        None = ~0,
        NoSignal = 0,
        ValueChanged = 1,
        InvalidSignal = 2,
        DrawNoSignal = 3,
        DrawnInvalidSignal = 4,
        FrameCapture = 5,
        Error = 6,
        ModeChange = 7,
    }
}
