using SDK.Shared;

namespace SDK.DesktopCaptureManaged
{
    /// <summary>
    /// The handle of one native desktop capture; DesktopCaptureManaged.FreeCapture frees it.
    /// </summary>
    public class DesktopCaptureSafeHandle : SdkSafeHandle
    {
    }
}
