/*
 * Tests snapshot comparison, export and storage on small hand-built diagnostics. Diagnostics
 * builds a system with one chassis, the given cards attached to it, a machine name, one processor
 * and one event log entry. Xml serialises any object with DataContractSerializer, so two object
 * graphs can be compared as equal text. The tests cover added, removed and changed cards, a round
 * trip through an exported file, and the snapshots service's cycle of storing, listing, loading,
 * exporting and deleting in a fresh folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Diagnostics.Model;
using Diagnostics.Model.Exporter;
using Diagnostics.Model.Snapshots;
using Diagnostics.Services;
using Diagnostics.Shared.Model.SnapshotComparison;
using Xunit;

namespace DiagnosticSuite.Tests.Diagnostics
{
    public class SnapshotTests
    {
        internal static SystemDiagnostics Diagnostics(params CardDiagnostics[] cards)
        {
            var diagnostics = new SystemDiagnostics();
            var chassis = new ChassisDiagnostics { Index = 0, Name = "Chassis" };
            diagnostics.DeviceTree.Chassis.Add(chassis);
            foreach (var card in cards)
            {
                // Every card points at the same chassis object that the device tree holds.
                card.Chassis = chassis;
                diagnostics.DeviceTree.Cards.Add(card);
            }
            diagnostics.Hardware.Machine.ComputerName = "wall";
            diagnostics.Hardware.Machine.Processors = new[] { "CPU" };
            // A fixed date keeps the serialised text the same from one build of the diagnostics to
            // the next.
            diagnostics.EventLogs["Application"] = new System.Collections.Generic.List<SystemDiagnostics.EventLogEntry> { new SystemDiagnostics.EventLogEntry { DateTime = new DateTime(2026, 1, 1), Message = "started" } };
            return diagnostics;
        }

        private static string Xml(object value)
        {
            using (var stream = new MemoryStream())
            {
                // The serializer is made for the runtime type, so a derived type is written with
                // all its members.
                new DataContractSerializer(value.GetType()).WriteObject(stream, value);
                return System.Text.Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        [Fact]
        public void TheComparerFindsAnAddedARemovedAndAChangedCard()
        {
            var baseline = Diagnostics(
                new GraphicsCardDiagnostics { CardName = "GPU", SlotIndex = 1, Serial = "A1" },
                new SqxCardDiagnostics { CardName = "SQX", SlotIndex = 2 });
            var current = Diagnostics(
                new GraphicsCardDiagnostics { CardName = "GPU", SlotIndex = 1, Serial = "B2" },
                new CaptureCardDiagnostics { CardName = "Vision", SlotIndex = 3 });

            // Arguments are current first, then baseline. The SQX card exists only in the
            // baseline, so it is "Removed"; the Vision card exists only in the current
            // diagnostics, so it is "Added".
            var report = new SnapshotComparer().CompareSnapshots(current, baseline);

            Assert.True(report.HasDifferences);
            Assert.Equal(3, report.HardwareChanges.Count);
            // The hardware text is one-based: chassis Index 0 and SlotIndex 2 print as chassis 1
            // slot 3.
            Assert.Contains(report.HardwareChanges, change => change.Change == "Removed" && change.Hardware == "SQX card, chassis 1 slot 3");
            Assert.Contains(report.HardwareChanges, change => change.Change == "Added" && change.Hardware.StartsWith("Capture card"));
            // Both GPUs are in slot 1 and are matched as one card, so only their serials differ.
            Assert.Contains(report.HardwareChanges, change => change.Change == "Serial" && change.Baseline == "A1" && change.Current == "B2");
            Assert.False(new SnapshotComparer().CompareSnapshots(current, current).HasDifferences);
        }

        [Fact]
        public void AnExportedSnapshotLoadsBackEqual()
        {
            var snapshot = new SystemDiagnosticsSnapshot
            {
                Snapshot = Diagnostics(new GraphicsCardDiagnostics { CardName = "GPU", Outputs = { new OutputDiagnostics { PortName = "DP1" } } }),
                MetaData = new SystemDiagnosticsSnapshot.SnapshotMetadata { CreatedWith = "test", CreationTime = DateTime.Now },
            };
            // GetTempFileName creates an empty file, which the export then overwrites.
            var file = Path.GetTempFileName();

            new SnapshotExporter().ExportFile(snapshot, file);
            var loaded = SnapshotFile.Load(file);
            File.Delete(file);

            // The whole serialised snapshot must match, metadata and creation time included.
            Assert.Equal(Xml(snapshot), Xml(loaded));
            Assert.Equal("DP1", loaded.Snapshot.DeviceTree.FindAllCards<GraphicsCardDiagnostics>().Single().Outputs.Single().PortName);
        }

        [Fact]
        public void StoredSnapshotsAreListedNewestFirstComparedExportedAndDeleted()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var service = new SnapshotsService(folder);
            var first = Diagnostics(new GraphicsCardDiagnostics { CardName = "GPU", SlotIndex = 1 });
            var second = Diagnostics();
            service.CurrentDiagnostics = first;
            service.StoreCurrentSnapshot();
            service.CurrentDiagnostics = second;
            service.StoreCurrentSnapshot();

            var stored = service.GetSnapshotDescriptions().ToList();
            Assert.Equal(2, stored.Count);
            // Descriptions are listed newest first, so stored[0] is the second snapshot stored.
            Assert.True(stored[0].CreationDate > stored[1].CreationDate);
            var newest = service.GetSnapshot(stored[0]);
            Assert.Equal(Xml(second), Xml(newest.Snapshot));
            // The service fills in the metadata itself, and its creation time matches the listed
            // description.
            Assert.StartsWith("Video Wall Diagnostics", newest.MetaData.CreatedWith);
            Assert.Equal(stored[0].CreationDate, newest.MetaData.CreationTime);

            // The current diagnostics against the older snapshot: its card is gone.
            var report = new SnapshotComparer().CompareSnapshots(service.CurrentDiagnostics, service.GetSnapshot(stored[1]).Snapshot);
            // The only difference is the GPU that the older snapshot has.
            Assert.Equal("Removed", report.HardwareChanges.Single().Change);

            // The export is written into the snapshot folder under a name ending in .out. The
            // final listing still holds a single entry, so this file is not listed as a snapshot.
            var export = Path.Combine(folder, "export.snpx.out");
            new SnapshotExporter().ExportFile(service.GetSnapshot(stored[1]), export);
            Assert.Equal(Xml(first), Xml(SnapshotFile.Load(export).Snapshot));

            service.DeleteSnapshot(stored[1]);
            // After deleting the older snapshot, only the newest one remains.
            Assert.Equal(stored[0].FileName, service.GetSnapshotDescriptions().Single().FileName);
            Directory.Delete(folder, true);
        }
    }
}
