/*
 * Exposes the name, version and architecture of an OperatingSystemDiagnostics model as settable
 * properties, in the same pattern as the machine view model: direct field assignment in the
 * constructor, setter writes through ChangeAndNotify on each OnDiagnosticsUpdated call, and the
 * three property names registered as validated fields.
 */
using Diagnostics.Model;
using static Diagnostics.Model.SystemSoftwareDiagnostics;
using Diagnostics.Shared.Validation;
using System;

namespace Diagnostics.ViewModels.Components
{
    public sealed class OperatingSystemDiagnosticsViewModel : ValidatableViewModel
    {
        private string _name;
        private Version _version;
        private string _architecture;

        public OperatingSystemDiagnosticsViewModel(OperatingSystemDiagnostics osDiagnostics)
        {
            if (osDiagnostics == null)
            {
                throw new ArgumentNullException("osDiagnostics");
            }

            _name = osDiagnostics.Name;
            _version = osDiagnostics.Version;
            _architecture = osDiagnostics.Architecture;
        }

        public string Name
        {
            get { return _name; }
            set { ChangeAndNotify(ref _name, value, "Name"); }
        }

        public Version Version
        {
            get { return _version; }
            set { ChangeAndNotify(ref _version, value, "Version"); }
        }

        public string Architecture
        {
            get { return _architecture; }
            set { ChangeAndNotify(ref _architecture, value, "Architecture"); }
        }

        /// <summary>
        /// Sets Name, Version and Architecture in that order; a null argument throws
        /// NullReferenceException before any property changes.
        /// </summary>
        public void OnDiagnosticsUpdated(OperatingSystemDiagnostics osDiagnostics)
        {
            Name = osDiagnostics.Name;
            Version = osDiagnostics.Version;
            Architecture = osDiagnostics.Architecture;
        }

        /// <summary>
        /// The literal names match the property names, so renaming a property means updating its
        /// setter call and this list.
        /// </summary>
        protected override void SetupValidationRulesOverride()
        {
            AddValidatedField("Name");
            AddValidatedField("Version");
            AddValidatedField("Architecture");
        }
    }
}
