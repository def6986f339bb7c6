/*
 * Wraps the device context passed with a drawn-no-signal event; a zero pointer is refused with
 * ArgumentNullException, though the public setter can still change the value later.
 */
using System;

namespace SDK.RgbManaged.Capture
{
    /// <summary>
    /// Args returned by <see cref="RgbManagedCapture.DrawnNoSignalEvent"/> event.
    /// </summary>
    public class DrawnNoSignalEventArgs : EventArgs
    {
        public DrawnNoSignalEventArgs(IntPtr deviceContext)
        {
            if (deviceContext == IntPtr.Zero)
            {
                throw new ArgumentNullException("deviceContext");
            }

            DeviceContext = deviceContext;
        }

        public IntPtr DeviceContext { get; set; }
    }
}
