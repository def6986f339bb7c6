namespace Diagnostics.ViewModels.Components
{
    using Inspectors.GraphicsCards;
    using Inspectors.Shared;
    using Shared.Validation;
    using Shared.Validation.Rules;

    /// <summary>
    ///     Stores the port diagnostics results for an FPGA Splitter output port.
    /// </summary>
    public sealed class FpgaSplitterPortDiagnosticsViewModel : PortDiagnosticsViewModel
    {
        /// <summary>
        ///     The Rom version.
        /// </summary>
        private DatedVersion _romVersion;

        /// <summary>
        ///     Initializes a new instance of the <see cref="FpgaSplitterPortDiagnosticsViewModel" /> class.
        /// </summary>
        /// <param name="portDiagnostics">
        ///     The port diagnostics.
        /// </param>
        public FpgaSplitterPortDiagnosticsViewModel(FpagSplitterOutputPortDiagnostics portDiagnostics)
        {
            // A null portDiagnostics fails here with a NullReferenceException, since no argument
            // check is made.
            _romVersion = portDiagnostics.RomVersion;
        }

        /// <summary>
        ///     Gets the Rom version.
        /// </summary>
        /// <value>
        ///     The Rom version.
        /// </value>
        public DatedVersion RomVersion
        {
            get
            {
                return _romVersion;
            }

            private set
            {
                this.ChangeAndNotify(ref _romVersion, value, "RomVersion");
            }
        }

        /// <summary>
        ///     Called when diagnostics are updated.
        /// </summary>
        /// <param name="portDiagnostics">
        ///     The port diagnostics.
        /// </param>
        public void OnDiagnosticsUpdated(FpagSplitterOutputPortDiagnostics portDiagnostics)
        {
            // The setter raises a change notification only when the ROM version differs from the
            // stored one.
            RomVersion = portDiagnostics.RomVersion;
        }

        /// <summary>
        ///     Sets the validation rules specific to the inherited class.
        /// </summary>
        protected override void SetupValidationRulesOverride()
        {
            // The ROM version is registered without a rule, and it forms the only member of the
            // Diagnostics group.
            this.AddValidatedField("RomVersion");

            this.AddToGroup(
                "Diagnostics",
                new string[]
                {
                    "RomVersion"
                });
        }
    }
}
