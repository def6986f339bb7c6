namespace SDK.DesktopCaptureManaged
{
    /// <summary>
    /// The error codes of the native desktop-capture library.
    /// </summary>
    public enum DeskCaptErrorCode
    {
        NO_ERROR = 0,
        INVALID_HANDLE = 1,
        INVALID_PARAMETER = 2,
        DISPLAY_NOT_AVAILABLE = 3,
        INSUFFICIENT_MEMORY = 4,
        CAPTURE_FAILED = 5,
    }
}
