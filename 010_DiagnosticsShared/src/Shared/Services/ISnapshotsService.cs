using System.Collections.Generic;
using Diagnostics.Model;
using Diagnostics.Model.Snapshots;

namespace Diagnostics.Shared.Services
{
    /// <summary>
    /// The stored snapshots of this machine's diagnostics.
    /// </summary>
    public interface ISnapshotsService
    {
        IEnumerable<SnapshotDescriptor> GetSnapshotDescriptions();

        SystemDiagnosticsSnapshot GetSnapshot(SnapshotDescriptor descriptor);

        void DeleteSnapshot(SnapshotDescriptor descriptor);

        /// <summary>
        /// Stores the diagnostics that the viewer currently shows as a new snapshot.
        /// </summary>
        void StoreCurrentSnapshot();
    }
}
