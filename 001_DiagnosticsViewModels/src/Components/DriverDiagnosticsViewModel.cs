namespace Diagnostics.ViewModels.Components
{
    using System;
    using static Diagnostics.Model.SystemSoftwareDiagnostics;
    using Shared.Validation;
    using Shared.Validation.Rules;

    /// <summary>
    ///     Stores the driver diagnostics
    /// </summary>
    public sealed class DriverDiagnosticsViewModel : ValidatableViewModel
    {
        /// <summary>
        /// The OEM.
        /// </summary>
        private string _oem;

        /// <summary>
        /// The driver installer version.
        /// </summary>
        private Version _driverInstallVersion;

        /// <summary>
        /// The display driver version.
        /// </summary>
        private Version _displayDriverVersion;

        /// <summary>
        /// The vision SDK version.
        /// </summary>
        private Version _visionVersion;

        /// <summary>
        /// The SQX SDK version.
        /// </summary>
        private Version _sqxVersion;

        /// <summary>
        /// Initializes a new instance of the <see cref="DriverDiagnosticsViewModel" /> class.
        /// </summary>
        /// <param name="driverDiagnostics">The driver diagnostics.</param>
        public DriverDiagnosticsViewModel(DriverDiagnostics driverDiagnostics)
        {
            // The constructor checks for null here, but OnDiagnosticsUpdated does not and fails on
            // the first member access for a null argument.
            if (driverDiagnostics == null)
            {
                throw new ArgumentNullException("driverDiagnostics");
            }

            // The constructor writes the backing fields directly, so no change notifications fire
            // during construction.
            _oem = driverDiagnostics.Oem;
            _driverInstallVersion = driverDiagnostics.DriverInstallVersion;
            _displayDriverVersion = driverDiagnostics.DisplayDriverVersion;
            _visionVersion = driverDiagnostics.VisionVersion;
            _sqxVersion = driverDiagnostics.SqxVersion;
        }

        #region Properties
        /// <summary>
        ///     Gets or sets the OEM.
        /// </summary>
        /// <value>
        ///     The OEM.
        /// </value>
        public string Oem
        {
            get
            {
                return _oem;
            }

            set
            {
                this.ChangeAndNotify(ref _oem, value, "Oem");
            }
        }

        /// <summary>
        ///     Gets or sets the driver installer version.
        /// </summary>
        /// <value>
        ///     The driver installer version.
        /// </value>
        public Version DriverInstallVersion
        {
            get
            {
                return _driverInstallVersion;
            }

            set
            {
                this.ChangeAndNotify(ref _driverInstallVersion, value, "DriverInstallVersion");
            }
        }

        /// <summary>
        ///     Gets or sets the display driver version.
        /// </summary>
        /// <value>
        ///     The display driver version.
        /// </value>
        public Version DisplayDriverVersion
        {
            get
            {
                return _displayDriverVersion;
            }

            set
            {
                this.ChangeAndNotify(ref _displayDriverVersion, value, "DisplayDriverVersion");
            }
        }

        /// <summary>
        ///     Gets or sets the vision SDK version.
        /// </summary>
        /// <value>
        ///     The vision SDK version.
        /// </value>
        public Version VisionVersion
        {
            get
            {
                return _visionVersion;
            }

            set
            {
                this.ChangeAndNotify(ref _visionVersion, value, "VisionVersion");
            }
        }

        /// <summary>
        ///     Gets or sets the SQX SDK version.
        /// </summary>
        /// <value>
        ///     The SQX version.
        /// </value>
        public Version SqxVersion
        {
            get
            {
                return _sqxVersion;
            }

            set
            {
                this.ChangeAndNotify(ref _sqxVersion, value, "SqxVersion");
            }
        }
        #endregion

        /// <summary>
        /// Called when diagnostics are updated.
        /// </summary>
        /// <param name="driverDiagnostics">The driver diagnostics.</param>
        public void OnDiagnosticsUpdated(DriverDiagnostics driverDiagnostics)
        {
            // Each setter raises a change notification only when its value differs from the stored
            // one.
            this.Oem = driverDiagnostics.Oem;
            this.DriverInstallVersion = driverDiagnostics.DriverInstallVersion;
            this.DisplayDriverVersion = driverDiagnostics.DisplayDriverVersion;
            this.VisionVersion = driverDiagnostics.VisionVersion;
            this.SqxVersion = driverDiagnostics.SqxVersion;
        }

        /// <summary>
        ///     Sets the validation rules specific to the inherited class.
        /// </summary>
        protected override void SetupValidationRulesOverride()
        {
            // Only the OEM has a rule: a null OEM is flagged, while any other string, empty
            // included, passes.
            this.AddValidatedField("Oem", () => (Oem != null) ? this.CreateResultForRule(ValidationRule.None) : this.CreateResultForRule(ValidationRule.ValueNull));
            // The version fields are registered without a rule, so a null version is not flagged.
            this.AddValidatedField("DriverInstallVersion");
            this.AddValidatedField("DisplayDriverVersion");
            this.AddValidatedField("VisionVersion");
            this.AddValidatedField("SqxVersion");
        }
    }
}
