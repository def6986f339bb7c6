using System;

namespace SDK.RgbManaged.Capture
{
    /// <summary>
    /// Args returned by <see cref="RgbManagedCapture.ErrorEvent"/> event.
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the raw native code; ConvertToErrorCode maps it to an RgbErrorCode.
        /// </summary>
        public ErrorEventArgs(uint errorCode)
        {
            ErrorCode = errorCode;
        }

        public uint ErrorCode { get; set; }
    }
}
