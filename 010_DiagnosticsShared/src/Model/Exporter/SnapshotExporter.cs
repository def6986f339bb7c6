using Diagnostics.Model.Snapshots;

namespace Diagnostics.Model.Exporter
{
    /// <summary>
    /// Exports a snapshot to a file (.snpx) that the viewer opens.
    /// </summary>
    public class SnapshotExporter
    {
        public void ExportFile(SystemDiagnosticsSnapshot snapshot, string fileName)
        {
            SnapshotFile.Save(snapshot, fileName);
        }
    }
}
