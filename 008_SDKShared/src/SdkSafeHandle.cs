using System;
using Microsoft.Win32.SafeHandles;

namespace SDK.Shared
{
    /// <summary>
    /// Holds a handle given out by a native SDK library. The native close or free is done by the
    /// handle's owner, so releasing it here only lets go of the value.
    /// </summary>
    public class SdkSafeHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        public SdkSafeHandle() : base(true)
        {
        }

        public void SetSafeHandle(IntPtr handle)
        {
            SetHandle(handle);
        }

        protected override bool ReleaseHandle()
        {
            return true;
        }
    }
}
