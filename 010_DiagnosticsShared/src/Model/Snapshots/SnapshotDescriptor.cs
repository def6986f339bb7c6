using System;

namespace Diagnostics.Model.Snapshots
{
    /// <summary>
    /// A stored snapshot: its file and when it was created.
    /// </summary>
    public class SnapshotDescriptor
    {
        public SnapshotDescriptor(string fileName, DateTime creationDate)
        {
            FileName = fileName;
            CreationDate = creationDate;
        }

        public string FileName { get; }

        public DateTime CreationDate { get; }
    }
}
