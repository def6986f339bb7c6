using System;
using System.Collections.Generic;
using System.Linq;
using Diagnostics.Inspectors.Shared;
using Diagnostics.Model;
using Diagnostics.Shared.Model.HardwareInformation;
using Diagnostics.Shared.Navigation;
using Diagnostics.Shared.Validation;
using Diagnostics.Shared.Validation.Rules;
using Diagnostics.ViewModels.Utilities;
using SDK.HWMonitorManaged;

namespace Diagnostics.ViewModels.Pages
{
    /// <summary>
    /// Provides a view model for displaying the information regarding a Capture Card.
    /// </summary>
    public sealed class CaptureCardInformationPageViewModel : CardDiagnosticsPageViewModel
    {
        // ****************************************************************
        #region Private variables

        /// <summary>
        /// The index of this card in the overall list of capture cards.
        /// This is required to acquire the correct diagnostics when updated.
        /// </summary>
        private readonly int _cardIndex;

        /// <summary>
        /// The parent page view model containing this view model.
        /// </summary>
        private readonly CaptureCardPageViewModel _parentPage;

        /// <summary>
        /// The temperature of this Capture Card in Celsius, or null if the temperature is not
        /// available.
        /// </summary>
        private float? _temperature;

        /// <summary>
        /// The cached driver status integer code related to the overall status of this device.
        /// This is the raw value returned by the driver of the card.
        /// </summary>
        private int? _rawDriverStatus;

        #endregion

        // ****************************************************************
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CaptureCardInformationPageViewModel"/> class.
        /// </summary>
        /// <param name="cardIndex">
        /// The index for this Capture Card in the overall list of Capture Cards for the system.
        /// </param>
        /// <param name="parentPage">
        /// A reference to the parent page view model for this device, which contains all capture
        /// cards on this system.
        /// </param>
        /// <param name="captureCardDiagnostics">
        /// The most up to date model of diagnostics for this capture card.
        /// </param>
        public CaptureCardInformationPageViewModel(int cardIndex, CaptureCardPageViewModel parentPage,
            CaptureCardDiagnostics captureCardDiagnostics)
            : base(captureCardDiagnostics)
        {
            // Both arguments are checked before any field is read, so a null diagnostics model
            // fails with a clear argument name instead of a null dereference later.
            if (parentPage == null)
                throw new ArgumentNullException("parentPage");

            if (captureCardDiagnostics == null)
                throw new ArgumentNullException("captureCardDiagnostics");

            // The card index is stored but card lookups on update use ChassisIndex and SlotIndex
            // from the base class.
            _cardIndex = cardIndex;
            _parentPage = parentPage;
            // Information is taken once from the first diagnostics and is not refreshed on later
            // updates.
            Information = captureCardDiagnostics.Information;

            // strongly validated fields
            DeviceCode = captureCardDiagnostics.DeviceCode.ToString("X");
            // The identity, version and jumper values below are read-only and are copied only
            // once, so later diagnostics never change them on this page.
            DeviceIdentifier = captureCardDiagnostics.DeviceIdentifier;
            Serial = captureCardDiagnostics.Serial;
            SoftVhdl = captureCardDiagnostics.SoftVhdl;
            HardVhdl = captureCardDiagnostics.HardVhdl;
            FirmwareVersion = captureCardDiagnostics.FirmwareVersion;
            DriverVersion = captureCardDiagnostics.DriverVersion;
            JumperLink = captureCardDiagnostics.JumperLink;
            // Written straight to the field so that no change notification is raised while the
            // object is still being constructed.
            _rawDriverStatus = captureCardDiagnostics.DriverStatusCode;

            // state only validated fields
            ExpectedInputCount = captureCardDiagnostics.ExpectedInputCount;
            // Written straight to the field for the same reason; a null value means the card
            // reported no temperature.
            _temperature = captureCardDiagnostics.Temperature;

            // create child view models
            AllInputs = captureCardDiagnostics.Inputs.Select(diags => new CaptureCardInputInformationPageViewModel(this, diags)).ToList();
        }
        #endregion

        // ****************************************************************
        #region Public properties
        public CaptureCardInformationModel Information { get; }
        /// <summary>
        /// Gets a value indicating whether this instance is currently holding valid information.
        /// This should only be false when the view is first loaded before diagnostics are run.
        /// </summary>
        public override bool HasValidInformation => true;

        /// <summary>
        /// Gets the parent page that contains this page (and any siblings) in the navigation hierarchy.
        /// </summary>
        public override INavigatableViewModel Parent => _parentPage;

        /// <summary>
        /// Gets the children pages of this page in the navigation hierarchy.
        /// </summary>
        public override IReadOnlyList<INavigatableViewModel> Children => AllInputs;

        /// <summary>
        /// Gets the name of the navigation that should appear in the navigation list.
        /// </summary>
        public override string NavigationName => CardName;

        /// <summary>
        /// Gets a subheading displayed in the content region next to the navigation name when rendered.
        /// </summary>
        public override string NavigationSubheading => $"(Chassis {ChassisDisplayIndex}, Slot {SlotDisplayIndex}, {AllInputs.Count} Inputs)";

        /// <summary>
        /// A collection containing all input objects under this card.
        /// </summary>
        public List<CaptureCardInputInformationPageViewModel> AllInputs { get; }

        /// <summary>
        /// Gets a value indicating whether this card is a known card or an unknown card.
        /// Known cards have device codes that match exactly a value we expect from vendors.
        /// </summary>
        public override bool IsKnownCard => true;

        /// <summary>
        /// Gets the device code read from the card.
        /// </summary>
        public string DeviceCode { get; }

        /// <summary>
        /// Gets the device identifier read from the card.
        /// </summary>
        public string DeviceIdentifier { get; }

        /// <summary>
        /// Gets the serial number read from the card.
        /// </summary>
        public string Serial { get; }

        /// <summary>
        /// Gets the software VHDL version/date readable from the card.
        /// </summary>
        public DatedVersion SoftVhdl { get; }

        /// <summary>
        /// Gets the hardware VHDL version/date readable from the card.
        /// </summary>
        public DatedVersion HardVhdl { get; }

        /// <summary>
        /// Gets the firmware version of the board as a <see cref="Version"/> object 
        /// (1.0.2.3000 format, or as specified by vendor).
        /// </summary>
        public Version FirmwareVersion { get; }

        /// <summary>
        /// Gets the version of the driver installed on the board.
        /// </summary>
        public Version DriverVersion { get; }


        /// <summary>
        /// Gets the value of the jumper link selector set on the board.
        /// </summary>
        public int JumperLink { get; }

        /// <summary>
        /// Gets the driver detected status code for the device, as specified by the driver.
        /// </summary>
        public int? RawDriverStatus
        {
            get { return _rawDriverStatus; }
            // The setter is public, unlike Temperature, so the status can also be set from outside
            // this class.
            set
            {
                // DriverStatus is derived from RawDriverStatus and has no backing field of its
                // own, so its change must be raised by hand here or the displayed message and its
                // validation would go stale.
                if (ChangeAndNotify(ref _rawDriverStatus, value))
                {
                    OnNamedPropertyChanged(nameof(DriverStatus));
                }
            }
        }

        /// <summary>
        /// Gets the driver detected status human readable message for the device, 
        /// or a string about invalid data read from the device.
        /// </summary>
        public string DriverStatus => LanguageHelpers.DriverStatusToHumanString(RawDriverStatus, false);

        /// <summary>
        /// Gets the expected number of inputs on the card.
        /// </summary>
        public int ExpectedInputCount { get; }

        /// <summary>
        /// Gets a bool value indicating whether the temperature is valid, or not.
        /// </summary>
        public bool IsTemperatureValid => Temperature.HasValue;

        /// <summary>
        /// Gets the temperature of this card as measured by the hardware.
        /// </summary>
        public float? Temperature
        {
            get { return _temperature; }
            // The setter is private because only diagnostics updates may change the temperature.
            private set { ChangeAndNotify(ref _temperature, value); }
        }
        #endregion

        // ****************************************************************
        #region Public functions

        /// <summary>
        /// Called to notify this view model that the diagnostics data about this card
        /// may have been changed and provides the new device diagnostics data for processing.
        /// </summary>
        public override void OnDiagnosticsUpdated(SystemDiagnostics newDiagnostics)
        {
            // The card is looked up again by chassis and slot rather than kept as a reference,
            // because each diagnostics run produces a new model tree.
            var captureCardDiagnostics = newDiagnostics.DeviceTree.FindCard<CaptureCardDiagnostics>(ChassisIndex, SlotIndex);

            // If the card is no longer found at its chassis and slot, the last known status and
            // temperature are kept instead of being cleared.
            if (captureCardDiagnostics != null)
            {
                OnDiagnosticsUpdated(captureCardDiagnostics);
            }

            // Inputs are refreshed even when the card lookup failed, and each input locates its
            // own diagnostics from the full system model.
            foreach (CaptureCardInputInformationPageViewModel captureCardInput in AllInputs)
            {
                captureCardInput.OnDiagnosticsUpdated(newDiagnostics);
            }
        }
        #endregion

        // ****************************************************************
        #region Protected functions

        /// <summary>
        /// Called to setup validation rules for this view model derived type, which are records which
        /// define whether properties are valid or not.
        /// </summary>
        protected override void SetupValidationRulesOverride()
        {
            // strongly validated fields
            AddValidatedField(nameof(DeviceCode));
            AddValidatedField(nameof(DeviceIdentifier));
            AddValidatedField(nameof(Serial));
            AddValidatedField(nameof(SoftVhdl));
            AddValidatedField(nameof(HardVhdl));
            AddValidatedField(nameof(FirmwareVersion));
            AddValidatedField(nameof(DriverVersion));
            AddValidatedField(nameof(JumperLink));
            AddValidatedField(nameof(DriverStatus), () =>
            {
                // Treats a missing status code the same as a nonzero one, so the field only passes
                // when the driver reported exactly 0.
                if (RawDriverStatus == null || RawDriverStatus != 0)
                    return CreateResultForRule(ValidationRule.CardStatusHasError);
                else
                    return CreateResultForRule(ValidationRule.Success);
            });
            // The group lists the same field names registered above; a field added to the overview
            // must be registered and grouped with the same name.
            AddToGroup("DeviceOverview", nameof(DeviceCode), nameof(DeviceIdentifier), nameof(Serial), nameof(SoftVhdl),
                nameof(HardVhdl), nameof(FirmwareVersion), nameof(DriverVersion), nameof(JumperLink), nameof(DriverStatus));

            // state only validated fields
            AddValidatedField(nameof(ExpectedInputCount), () =>
            {
                // Compares the inputs found at construction with the expected count. AllInputs is
                // never rebuilt on update, so this result can only change if ExpectedInputCount
                // changes, and that value is also fixed at construction.
                if (AllInputs.Count > ExpectedInputCount)
                    return CreateResultForRule(ValidationRule.TooManyInputsOnCardInChassis);
                else if (AllInputs.Count < ExpectedInputCount)
                    return CreateResultForRule(ValidationRule.TooFewInputsOnCardInChassis);
                else
                    return CreateResultForRule(ValidationRule.Success);
            });

            // Temperature is checked as a hardware field against the temperature parameter
            // together with this card's Information; a null temperature is passed through as-is.
            AddValidatedHardwareField(nameof(Temperature), VisionParameter.VISION_TEMPERATURE, Information, () => Temperature);

            // ExpectedInputCount and Temperature are kept apart from the device overview group
            // because they are validated by state only.
            AddToGroup("Hardware", nameof(ExpectedInputCount), nameof(Temperature));

            // child inputs validity
            if (AllInputs.Count > 0)
            {
                // Each input is registered under a key built from its position, for example
                // "AllInputs0" and "AllInputs1", so keys stay unique among the validated fields of
                // this view model.
                for (int inputIndex = 0; inputIndex < AllInputs.Count; inputIndex++)
                {
                    string nameForKey = $"{nameof(AllInputs)}{inputIndex}";

                    // register for notifications about this input's validity for this card's validity
                    AddValidatedChild(nameForKey, AllInputs[inputIndex]);

                    // add child input to group
                    AddToGroup(nameof(AllInputs), nameForKey);
                }
            }
            else
            {
                // A card with no inputs still gets an entry under the AllInputs name, so the empty
                // list shows up in validation rather than leaving nothing registered.
                AddValidatedField(nameof(AllInputs));
            }
        }
        #endregion

        // ****************************************************************
        #region Private functions

        /// <summary>
        /// Stores the diagnostics values from the model onto this view model.
        /// </summary>
        /// <param name="captureCardDiagnostics">
        /// The diagnostics with up to date information.
        /// </param>
        private void OnDiagnosticsUpdated(CaptureCardDiagnostics captureCardDiagnostics)
        {
            RawDriverStatus = captureCardDiagnostics.DriverStatusCode;
            Temperature = captureCardDiagnostics.Temperature;

            // IsTemperatureValid is computed from Temperature, so it needs its own notification;
            // it is raised after every update, even when the temperature did not change.
            OnNamedPropertyChanged(nameof(IsTemperatureValid));
        }
        #endregion
    }
}
