/*
 * Exception type that DesktopCaptureManaged throws for any desktop-capture result other than
 * NO_ERROR, carrying the numeric code and the raising component's name.
 */
using System;

using SDK.Shared;

namespace SDK.DesktopCaptureManaged
{
    /// <summary>
    /// Exception related to desktop-capture errors.
    /// </summary>
    [Serializable]
    public class DeskCaptComponentException : ComponentException
    {
        public DeskCaptComponentException(int errorCode, string raisedBy, string message = "") : base(errorCode, raisedBy, message)
        {
        }

        public DeskCaptComponentException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
