using System;
using System.Collections.Generic;

namespace Diagnostics.Model
{
    /// <summary>
    /// Everything known of one machine at one moment. It travels over WCF and into snapshot
    /// files, so it and everything under it is serialisable.
    /// </summary>
    [Serializable]
    public class SystemDiagnostics
    {
        public SystemVideoWallDiagnostics VideoWall { get; set; } = new SystemVideoWallDiagnostics();

        public SystemSoftwareDiagnostics Software { get; set; } = new SystemSoftwareDiagnostics();

        public SystemHardwareDiagnostics Hardware { get; set; } = new SystemHardwareDiagnostics();

        public SystemDeviceTreeDiagnostics DeviceTree { get; set; } = new SystemDeviceTreeDiagnostics();

        /// <summary>
        /// The entries of each event log, newest first.
        /// </summary>
        public Dictionary<string, List<EventLogEntry>> EventLogs { get; set; } = new Dictionary<string, List<EventLogEntry>>();

        [Serializable]
        public class EventLogEntry
        {
            public DateTime DateTime { get; set; }

            public string EntryType { get; set; }

            public string Source { get; set; }

            public long InstanceId { get; set; }

            public string Message { get; set; }
        }
    }

    /// <summary>
    /// A stored copy of a machine's diagnostics and when and with what it was made.
    /// </summary>
    [Serializable]
    public class SystemDiagnosticsSnapshot
    {
        public SystemDiagnostics Snapshot { get; set; }

        public SnapshotMetadata MetaData { get; set; }

        [Serializable]
        public class SnapshotMetadata
        {
            public string CreatedWith { get; set; }

            public DateTime CreationTime { get; set; }
        }
    }
}
