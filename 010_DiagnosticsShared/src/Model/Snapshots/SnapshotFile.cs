using System.IO;
using System.Runtime.Serialization;

namespace Diagnostics.Model.Snapshots
{
    /// <summary>
    /// The snapshot file format, shared by stored and exported (.snpx) snapshots: the
    /// SystemDiagnosticsSnapshot as DataContractSerializer XML.
    /// </summary>
    public static class SnapshotFile
    {
        private static readonly DataContractSerializer Serializer = new DataContractSerializer(typeof(SystemDiagnosticsSnapshot));

        public static void Save(SystemDiagnosticsSnapshot snapshot, string fileName)
        {
            using (var stream = File.Create(fileName))
            {
                Serializer.WriteObject(stream, snapshot);
            }
        }

        public static SystemDiagnosticsSnapshot Load(string fileName)
        {
            using (var stream = File.OpenRead(fileName))
            {
                return (SystemDiagnosticsSnapshot)Serializer.ReadObject(stream);
            }
        }
    }
}
