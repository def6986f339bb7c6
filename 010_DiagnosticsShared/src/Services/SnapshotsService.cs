using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Diagnostics.Model;
using Diagnostics.Model.Snapshots;
using Diagnostics.Resources;
using Diagnostics.Shared.Services;

namespace Diagnostics.Services
{
    /// <summary>
    /// Snapshots stored as files, in the format of exported .snpx files, in a folder of the user's
    /// local application data (DiagnosticsSnapshots); each file is named after when it was made.
    /// The viewer tells the service the diagnostics it currently shows.
    /// </summary>
    public class SnapshotsService : ISnapshotsService
    {
        private const string DateFormat = "yyyyMMdd-HHmmssfffffff";
        private readonly string folder;

        public SnapshotsService()
            : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DiagnosticsSnapshots"))
        {
        }

        public SnapshotsService(string folder)
        {
            this.folder = folder;
        }

        /// <summary>
        /// The diagnostics that the viewer currently shows.
        /// </summary>
        public SystemDiagnostics CurrentDiagnostics { get; set; }

        /// <summary>
        /// The stored snapshots, newest first.
        /// </summary>
        public IEnumerable<SnapshotDescriptor> GetSnapshotDescriptions()
        {
            if (!Directory.Exists(folder))
            {
                return Enumerable.Empty<SnapshotDescriptor>();
            }
            return Directory.GetFiles(folder, "*.snpx")
                .Select(file => new SnapshotDescriptor(file,
                    DateTime.TryParseExact(Path.GetFileNameWithoutExtension(file), DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : File.GetLastWriteTime(file)))
                .OrderByDescending(descriptor => descriptor.CreationDate)
                .ToList();
        }

        public SystemDiagnosticsSnapshot GetSnapshot(SnapshotDescriptor descriptor)
        {
            return SnapshotFile.Load(descriptor.FileName);
        }

        public void DeleteSnapshot(SnapshotDescriptor descriptor)
        {
            File.Delete(descriptor.FileName);
        }

        public void StoreCurrentSnapshot()
        {
            var diagnostics = CurrentDiagnostics ?? throw new InvalidOperationException("No diagnostics are shown to store.");
            var metadata = new SystemDiagnosticsSnapshot.SnapshotMetadata
            {
                CreatedWith = $"{Strings.HeadingText} {GetType().Assembly.GetName().Version}",
                CreationTime = DateTime.Now,
            };
            Directory.CreateDirectory(folder);
            SnapshotFile.Save(new SystemDiagnosticsSnapshot { Snapshot = diagnostics, MetaData = metadata },
                Path.Combine(folder, metadata.CreationTime.ToString(DateFormat, CultureInfo.InvariantCulture) + ".snpx"));
        }
    }
}
