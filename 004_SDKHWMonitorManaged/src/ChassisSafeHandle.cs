using System.Collections.Generic;
using System.Runtime.InteropServices;

using SDK.Shared;

namespace SDK.HWMonitorManaged
{
    /// <inheritdoc />
    /// <summary>
    /// Helper class used to track the state of certain Hardware Monitor Chassis unmanaged resources.
    /// </summary>
    public class ChassisSafeHandle : SdkSafeHandle
    {
        /// <summary>
        /// The owning API does the native close, so it has to outlive this handle.
        /// </summary>
        private readonly HardwareMonitorManaged managedApi;
        /// <summary>
        /// These keep the registered callback delegates reachable while native code may still call
        /// them.
        /// </summary>
        internal List<GCHandle> PinnedDelegateHandles { get; } = new List<GCHandle>();

        public ChassisSafeHandle(HardwareMonitorManaged api)
        {
            api.ThrowIfNull(nameof(api));
            managedApi = api;
        }

        internal void FreePinnedDelegateHandles()
        {
            // The list is cleared afterwards, so a second call does not free a handle twice.
            foreach (var handle in PinnedDelegateHandles)
            {
                handle.Free();
            }
            PinnedDelegateHandles.Clear();
        }

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            managedApi.ThrowIfNull(nameof(managedApi));
            System.GC.SuppressFinalize(this);

            // The native chassis is closed before the callback handles are freed, so native code
            // never calls a delegate that is no longer kept. Both run before the base releases
            // the handle.
            managedApi.CloseChassis(this);
            FreePinnedDelegateHandles();

            base.Dispose(disposing);
            ReleaseHandle();
        }

        #endregion
    }
}
