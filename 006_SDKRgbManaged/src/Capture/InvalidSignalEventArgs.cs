/*
 * Holds the horizontal and vertical clock values reported with an invalid-signal event, stored
 * exactly as given to the constructor with no checks.
 */
using System;
namespace SDK.RgbManaged.Capture
{
    /// <summary>
    /// Args returned by <see cref="RgbManagedCapture.InvalidSignalEvent"/> event.
    /// </summary>
    public class InvalidSignalEventArgs : EventArgs
    {
        public InvalidSignalEventArgs(uint horClock, uint verClock)
        {
            HorizontalClock = horClock;
            VerticalClock = verClock;
        }

        public uint HorizontalClock { get; set; }

        public uint VerticalClock { get; set; }
    }
}
