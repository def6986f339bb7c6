/*
 * Builds the top-level chassis page, which holds one ChassisInformationPageViewModel per chassis
 * in the device tree and passes itself as each child's parent. Diagnostics updates fan out to
 * every child, and each child finds its own chassis by Index.
 */
using Diagnostics.Shared.Model;
using Diagnostics.Model;
using Diagnostics.Shared.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Diagnostics.ViewModels.Pages
{    
    public sealed class ChassisPageViewModel : DiagnosticsPageViewModel
    { 
        public ChassisPageViewModel(SystemDiagnosticsViewModel systemDiagnosticsViewModel, MotherboardInformation motherboardInformation,SystemDeviceTreeDiagnostics deviceTreeDiagnostics)
        {
            if (systemDiagnosticsViewModel == null)
                throw new ArgumentNullException("systemDiagnosticsViewModel");
            if (motherboardInformation == null)
                throw new ArgumentNullException("motherboardInformation");
            if (deviceTreeDiagnostics == null)
                throw new ArgumentNullException("deviceTreeDiagnostics");

            // The list is built once from the constructor's device tree, so a chassis that appears
            // only in later snapshots gets no page.
            AllChassis = deviceTreeDiagnostics.Chassis.Select(diags => new ChassisInformationPageViewModel(systemDiagnosticsViewModel, this, motherboardInformation, diags)).ToList();
        }

        public override bool HasValidInformation { get { return AllChassis.Any(); } }

        public List<ChassisInformationPageViewModel> AllChassis { get; }

        public override IReadOnlyList<INavigatableViewModel> Children { get { return AllChassis; } }

        public override string NavigationName { get { return "Chassis"; } }
        public override string NavigationSubheading { get { return $"({AllChassis.Count} Chassis)"; } }
        
        public override void OnDiagnosticsUpdated(SystemDiagnostics newDiagnostics)
        {
            foreach (var chassis in AllChassis)
                chassis.OnDiagnosticsUpdated(newDiagnostics);
        }

        /// <summary>
        /// With no chassis, AllChassis itself is validated as a field; otherwise each child is
        /// registered under a key such as AllChassis0 or AllChassis1, and all those keys join the
        /// AllChassis group.
        /// </summary>
        protected override void SetupValidationRulesOverride()
        {
            if (AllChassis.Count == 0)
            {
                AddValidatedField(nameof(AllChassis));
            }

            else
            {
                for (int i = 0; i < AllChassis.Count; i++)
                {
                    AddValidatedChild($"{nameof(AllChassis)}{i}", AllChassis[i]);
                    AddToGroup(nameof(AllChassis), $"{nameof(AllChassis)}{i}");
                }
            }
        }
    }
}
