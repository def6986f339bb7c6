/*
 * Builds a flat list of hardware changes between a baseline and a current diagnostics. Compare
 * pairs items of one category by a readable name, reports the unpaired names as removed or added,
 * and compares a fixed list of properties for the pairs. CompareSnapshots runs Compare over
 * chassis, cards, graphics outputs and processors, then compares memory size directly. The
 * comparer never sets Failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Diagnostics.Model;

namespace Diagnostics.Shared.Model.SnapshotComparison
{
    /// <summary>
    /// The differences between a machine's current hardware and a snapshot of it.
    /// </summary>
    public class SnapshotComparisonReport
    {
        /// <summary>
        /// Within each category, removed items come first, then added items, then changed
        /// properties; the memory change, if any, comes last.
        /// </summary>
        public List<SnapshotHardwareChange> HardwareChanges { get; set; } = new List<SnapshotHardwareChange>();

        /// <summary>
        /// Why the comparison could not be made; null when it was.
        /// </summary>
        public Exception Failure { get; set; }

        /// <summary>
        /// Ignores Failure, so a failed report with no changes reads as having no differences.
        /// </summary>
        public bool HasDifferences => HardwareChanges.Count > 0;
    }

    /// <summary>
    /// One piece of hardware that is present in only one of the two, or differs between them.
    /// </summary>
    public class SnapshotHardwareChange
    {
        public SnapshotHardwareChange(string hardware, string change, string baseline, string current)
        {
            Hardware = hardware;
            Change = change;
            Baseline = baseline;
            Current = current;
        }

        /// <summary>
        /// What the hardware is and where, e.g. "Graphics card, chassis 1 slot 3".
        /// </summary>
        public string Hardware { get; }

        /// <summary>
        /// "Added", "Removed", or the property that differs.
        /// </summary>
        public string Change { get; }

        public string Baseline { get; }

        public string Current { get; }

        /// <summary>
        /// Example: "Memory: Size (8 bytes -&gt; 16 bytes)". A null Baseline or Current prints as
        /// an empty string.
        /// </summary>
        public override string ToString() => $"{Hardware}: {Change} ({Baseline} -> {Current})";
    }

    /// <summary>
    /// Compares the chassis, cards, processors, memory and outputs of two diagnostics: each that
    /// is present in one and not the other, or differs in name, serial, firmware or driver
    /// version, is a change.
    /// </summary>
    public class SnapshotComparer
    {
        /// <summary>
        /// Current comes first and baseline second; swapping them turns every Added into Removed
        /// and back.
        /// </summary>
        public SnapshotComparisonReport CompareSnapshots(SystemDiagnostics current, SystemDiagnostics baseline)
        {
            if (current == null)
                throw new ArgumentNullException(nameof(current));
            if (baseline == null)
                throw new ArgumentNullException(nameof(baseline));

            var changes = new List<SnapshotHardwareChange>();
            // Chassis are keyed by their one-based index, so a chassis found at a different index
            // shows as one removed and one added. Only Name is compared.
            Compare(changes, baseline.DeviceTree.Chassis, current.DeviceTree.Chassis,
                chassis => $"Chassis {chassis.Index + 1}", chassis => new[] { ("Name", chassis.Name) });
            // A card's key holds its kind, chassis and slot, so a card that moved slot shows as
            // removed and added, not as changed.
            Compare(changes, baseline.DeviceTree.Cards, current.DeviceTree.Cards, CardName, CardProperties);
            // Outputs are keyed by output number and their card's key, and only PortName is
            // compared.
            Compare(changes, Outputs(baseline), Outputs(current), output => output.Key, output => new[] { ("Port", output.Value.PortName) });

            var processors = Indexed(baseline.Hardware.Machine.Processors);
            // Processors are keyed by position. One extra processor inserted earlier in the array
            // shifts every later entry, so those report Name changes and the last one reports
            // Added.
            Compare(changes, processors, Indexed(current.Hardware.Machine.Processors), processor => processor.Key, processor => new[] { ("Name", processor.Value) });
            if (baseline.Hardware.Machine.MemoryInBytes != current.Hardware.Machine.MemoryInBytes)
            {
                changes.Add(new SnapshotHardwareChange("Memory", "Size", $"{baseline.Hardware.Machine.MemoryInBytes} bytes", $"{current.Hardware.Machine.MemoryInBytes} bytes"));
            }
            return new SnapshotComparisonReport { HardwareChanges = changes };
        }

        /// <summary>
        /// Both sides' property arrays are compared position by position over the baseline's
        /// length, so the properties function must return the same properties in the same order for
        /// any two items with the same name.
        /// </summary>
        private static void Compare<T>(List<SnapshotHardwareChange> changes, IEnumerable<T> baseline, IEnumerable<T> current, Func<T, string> name, Func<T, (string Property, string Value)[]> properties)
        {
            // Items sharing a name are grouped and only the first of each group is kept; the later
            // duplicates take no part in the comparison.
            var before = baseline.GroupBy(name).ToDictionary(group => group.Key, group => group.First());
            var after = current.GroupBy(name).ToDictionary(group => group.Key, group => group.First());
            foreach (var removed in before.Keys.Except(after.Keys))
            {
                // The removed item's name fills both Hardware and Baseline; Current is null, and
                // Added mirrors this.
                changes.Add(new SnapshotHardwareChange(removed, "Removed", removed, null));
            }
            foreach (var added in after.Keys.Except(before.Keys))
            {
                changes.Add(new SnapshotHardwareChange(added, "Added", null, added));
            }
            foreach (var key in before.Keys.Intersect(after.Keys))
            {
                var was = properties(before[key]);
                var now = properties(after[key]);
                for (var i = 0; i < was.Length; i++)
                {
                    // String inequality compares values: two nulls are equal, and null against
                    // "1.2" counts as a change, as does "1.2" against "1.3".
                    if (was[i].Value != now[i].Value)
                    {
                        changes.Add(new SnapshotHardwareChange(key, was[i].Property, was[i].Value, now[i].Value));
                    }
                }
            }
        }

        private static string CardName(CardDiagnostics card)
        {
            // Any card that is neither a capture card nor a graphics card is labelled an SQX card.
            var kind = card is CaptureCardDiagnostics ? "Capture card" : card is GraphicsCardDiagnostics ? "Graphics card" : "SQX card";
            return $"{kind}, chassis {card.Chassis.Index + 1} slot {card.SlotIndex + 1}";
        }

        private static (string, string)[] CardProperties(CardDiagnostics card)
        {
            switch (card)
            {
                case CaptureCardDiagnostics capture:
                    return new[] { ("Name", card.CardName), ("Serial", capture.Serial), ("Firmware", capture.FirmwareVersion?.ToString()), ("Driver", capture.DriverVersion?.ToString()) };
                case GraphicsCardDiagnostics graphics:
                    // The BIOS version is reported as Firmware, and Driver is null on both sides,
                    // so it never produces a change.
                    return new[] { ("Name", card.CardName), ("Serial", graphics.Serial), ("Firmware", graphics.BiosVersion), ("Driver", null) };
                case SqxCardDiagnostics sqx:
                    return new[] { ("Name", card.CardName), ("Serial", sqx.DeviceIdentifier), ("Firmware", sqx.FirmwareVersion?.ToString()), ("Driver", sqx.DriverVersion?.ToString()) };
                default:
                    // Reached only for a card type that is not listed, which is compared by name
                    // alone.
                    return new[] { ("Name", card.CardName) };
            }
        }

        private static IEnumerable<KeyValuePair<string, OutputDiagnostics>> Outputs(SystemDiagnostics diagnostics)
        {
            // Only graphics cards contribute outputs, and each output key embeds CardName of its
            // card.
            return diagnostics.DeviceTree.FindAllCards<GraphicsCardDiagnostics>()
                .SelectMany(card => card.Outputs.Select(output => new KeyValuePair<string, OutputDiagnostics>($"Output {output.Index + 1} of {CardName(card)}", output)));
        }

        private static IEnumerable<KeyValuePair<string, string>> Indexed(string[] processors)
        {
            // A null array counts as empty, so every processor on the other side is reported Added
            // or Removed.
            return (processors ?? new string[0]).Select((processor, index) => new KeyValuePair<string, string>($"Processor {index + 1}", processor));
        }
    }
}
