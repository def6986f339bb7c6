/*
 * Groups the operating system, machine and driver diagnostics view models, plus optional snapshot
 * metadata, into the system overview page. The constructor requires the three diagnostics inputs.
 * When snapshot metadata is omitted, SnapshotMetadata stays null and is neither validated nor
 * refreshed. Updates route the matching sections of each new snapshot to the three child view
 * models.
 */
using System;
using Diagnostics.Model;
using Diagnostics.ViewModels.Components;
using Diagnostics.Resources;

namespace Diagnostics.ViewModels.Pages
{
    public sealed class SystemPageViewModel : DiagnosticsPageViewModel
    {
        /// <summary>
        /// Throws ArgumentNullException for any of the three required inputs. snapshotMetadata
        /// defaults to null.
        /// </summary>
        public SystemPageViewModel(SystemSoftwareDiagnostics.OperatingSystemDiagnostics osDiagnostics,
            SystemHardwareDiagnostics.MachineDiagnostics machineDiagnostics,
            SystemSoftwareDiagnostics.DriverDiagnostics driverDiagnostics,
            SystemDiagnosticsSnapshot.SnapshotMetadata snapshotMetadata = null)
        {
            if (osDiagnostics == null)
                throw new ArgumentNullException(nameof(osDiagnostics));
            if (machineDiagnostics == null)
                throw new ArgumentNullException(nameof(machineDiagnostics));
            if (driverDiagnostics == null)
                throw new ArgumentNullException(nameof(driverDiagnostics));

            OperatingSystem = new OperatingSystemDiagnosticsViewModel(osDiagnostics);
            Machine = new MachineDiagnosticsViewModel(machineDiagnostics);
            Driver = new DriverDiagnosticsViewModel(driverDiagnostics);

            if (snapshotMetadata != null)
                SnapshotMetadata = new SnapshotMetadataViewModel(snapshotMetadata);
        }

        public override bool HasValidInformation => true;

        public override string NavigationName => "System Overview";

        public OperatingSystemDiagnosticsViewModel OperatingSystem { get; }

        public MachineDiagnosticsViewModel Machine { get; }

        public DriverDiagnosticsViewModel Driver { get; }

        public SnapshotMetadataViewModel SnapshotMetadata { get; }

        /// <summary>
        /// SnapshotMetadata is not touched here. It keeps whatever the constructor built.
        /// </summary>
        public override void OnDiagnosticsUpdated(SystemDiagnostics newDiagnostics)
        {
            OperatingSystem.OnDiagnosticsUpdated(newDiagnostics.Software.OperatingSystem);
            Machine.OnDiagnosticsUpdated(newDiagnostics.Hardware.Machine);
            Driver.OnDiagnosticsUpdated(newDiagnostics.Software.Driver);
        }

        /// <summary>
        /// The metadata child is registered only when it exists, so the page validates three or
        /// four children.
        /// </summary>
        protected override void SetupValidationRulesOverride()
        {
            AddValidatedChild(nameof(OperatingSystem), OperatingSystem);
            AddValidatedChild(nameof(Machine), Machine);
            AddValidatedChild(nameof(Driver), Driver);

            if (SnapshotMetadata != null)
                AddValidatedChild(nameof(SnapshotMetadata), SnapshotMetadata);
        }
    }
}
