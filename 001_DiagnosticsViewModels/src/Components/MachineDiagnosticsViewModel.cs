/*
 * Exposes the computer name, memory size in bytes and processor names of a MachineDiagnostics
 * model as settable properties. The constructor copies the three values straight into backing
 * fields, while OnDiagnosticsUpdated later writes them through the property setters, so each
 * update passes through ChangeAndNotify. SetupValidationRulesOverride registers the same three
 * property names as validated fields.
 */
using Diagnostics.Model;
using static Diagnostics.Model.SystemHardwareDiagnostics;
using static Diagnostics.Model.SystemSoftwareDiagnostics;
using Diagnostics.Shared.Validation;
using System;

namespace Diagnostics.ViewModels.Components
{
    public sealed class MachineDiagnosticsViewModel : ValidatableViewModel
    {
        private string _computerName;
        private long _memoryInBytes;
        private string[] _processors;

        /// <summary>
        /// Rejects null up front; the fields are assigned directly, so ChangeAndNotify is not
        /// called during construction.
        /// </summary>
        public MachineDiagnosticsViewModel(MachineDiagnostics machineDiagnostics)
        {
            if (machineDiagnostics == null)
            {
                throw new ArgumentNullException("machineDiagnostics");
            }

            _computerName = machineDiagnostics.ComputerName;
            _memoryInBytes = machineDiagnostics.MemoryInBytes;
            _processors = machineDiagnostics.Processors;
        }

        public string ComputerName
        {
            get { return _computerName; }
            set { ChangeAndNotify(ref _computerName, value, "ComputerName"); }
        }

        public long MemoryInBytes
        {
            get { return _memoryInBytes; }
            set { ChangeAndNotify(ref _memoryInBytes, value, "MemoryInBytes"); }
        }

        public string[] Processors
        {
            get { return _processors; }
            set { ChangeAndNotify(ref _processors, value, "Processors"); }
        }

        /// <summary>
        /// Unlike the constructor there is no null check here: a null argument throws
        /// NullReferenceException on the first read, before any property changes.
        /// </summary>
        public void OnDiagnosticsUpdated(MachineDiagnostics machineDiagnostics)
        {
            ComputerName = machineDiagnostics.ComputerName;
            MemoryInBytes = machineDiagnostics.MemoryInBytes;
            Processors = machineDiagnostics.Processors;
        }

        /// <summary>
        /// The literal names match the property names, so renaming a property means updating its
        /// setter call and this list.
        /// </summary>
        protected override void SetupValidationRulesOverride()
        {
            AddValidatedField("ComputerName");
            AddValidatedField("MemoryInBytes");
            AddValidatedField("Processors");
        }
    }
}
