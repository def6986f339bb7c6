/*
 * Backs the page for one known graphics card. The constructor copies identity, driver and sensor
 * values from a GraphicsCardDiagnostics snapshot into fields and wraps each card output in a child
 * page view model that has this page as its parent. On refresh it finds the same card in the new
 * device tree by chassis and slot and writes driver and sensor values through setters that also
 * notify their derived properties. It then passes the refresh to every output. Validation
 * registers each output as a child, plus a device overview group and a hardware sensor group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Diagnostics.Model;
using Diagnostics.Shared.Model.HardwareInformation;
using Diagnostics.Shared.Navigation;
using Diagnostics.Shared.Services;
using Diagnostics.Shared.Validation.Rules;
using Diagnostics.ViewModels.Utilities;
using SDK.HWMonitorManaged;
namespace Diagnostics.ViewModels.Pages
{
    public sealed class GraphicsCardInformationPageViewModel : CardDiagnosticsPageViewModel
    {
        private readonly int _cardIndex;
        private readonly GraphicsCardPageViewModel _parentPage;

        public GraphicsCardInformationPageViewModel(
            IApplicationService applicationService,
            SystemDiagnosticsViewModel systemDiagnosticsViewModel,
            int cardIndex, 
            GraphicsCardPageViewModel parentPage, 
            GraphicsCardDiagnostics graphicsCardDiagnostics)
            : base(graphicsCardDiagnostics)
        {
            if (applicationService == null) throw new ArgumentNullException(nameof(applicationService));
            if (systemDiagnosticsViewModel == null) throw new ArgumentNullException(nameof(systemDiagnosticsViewModel));
            if (parentPage == null) throw new ArgumentNullException(nameof(parentPage));
            if (graphicsCardDiagnostics == null) throw new ArgumentNullException(nameof(graphicsCardDiagnostics));

            _cardIndex = cardIndex;
            _parentPage = parentPage;

            Information = graphicsCardDiagnostics.Information;

            // Every output gets a child view model here, active or not. Navigation filters these
            // through ActiveOutputs.
            AllOutputs = graphicsCardDiagnostics
                .Outputs
                .Select(diags => new GraphicsCardOutputInformationPageViewModel(
                    applicationService,
                    systemDiagnosticsViewModel, 
                    this, 
                    diags))
                .ToList();

            DeviceCode = graphicsCardDiagnostics.DeviceCode;

            // Backing fields are assigned directly during construction, so no change notifications
            // fire here. Serial and BiosVersion are set only in the constructor; the refresh path
            // updates only driver status and sensor values.
            _serial = graphicsCardDiagnostics.Serial;

            if (!string.IsNullOrEmpty(graphicsCardDiagnostics.BiosVersion))
            {
                // Keeps the first run of digits joined by at least one dot. For example, "Ver
                // 2.15.0 rev" yields "2.15.0". A string with no dotted number, such as "123",
                // leaves BiosVersion null, so IsBiosVersionValid is false.
                var regex = new Regex(@"\d+(\.\d+)+");
                var match = regex.Match(graphicsCardDiagnostics.BiosVersion);
                if (match.Success)
                {
                    _biosVersion = match.Value;
                }
            }

            _rawDriverStatus = graphicsCardDiagnostics.DriverStatusCode;
            _isSlaveDevice = graphicsCardDiagnostics.IsDriverInSlaveMode;

            _temperature = graphicsCardDiagnostics.Temperature;
            _fanSpeed = graphicsCardDiagnostics.FanSpeed;
            _coreVoltage = graphicsCardDiagnostics.CoreVoltage;
        }

        #region Public Properties

        public DisplayCardInformationModel Information { get; }
        public override bool IsKnownCard => true;

        public override bool HasValidInformation => true;

        public override INavigatableViewModel Parent => _parentPage;
        /// <summary>
        /// Built fresh as a new filtered list on each read, so children follow the outputs' current
        /// IsActive values.
        /// </summary>
        public override IReadOnlyList<INavigatableViewModel> Children => ActiveOutputs;

        public override string NavigationName => CardName;
        /// <summary>
        /// With no outputs only chassis and slot are shown. With 4 outputs of which 2 are active,
        /// the text ends ", 4 Outputs, 2 Active)".
        /// </summary>
        public override string NavigationSubheading => AllOutputs.Count == 0
            ? $"(Chassis {ChassisDisplayIndex}, Slot {SlotDisplayIndex})"
            : $"(Chassis {ChassisDisplayIndex}, Slot {SlotDisplayIndex}, {AllOutputs.Count} Outputs, {AllOutputs.Count(o => o.IsActive)} Active)";

        public List<GraphicsCardOutputInformationPageViewModel> AllOutputs { get; }

        public List<GraphicsCardOutputInformationPageViewModel> ActiveOutputs => AllOutputs.Where(output => output.IsActive).ToList();

        public string DeviceCode { get; }

        private int? _rawDriverStatus;
        public int? RawDriverStatus
        {
            get { return _rawDriverStatus; }
            // DriverStatus is computed from both RawDriverStatus and IsSlaveDevice. Each of those
            // setters therefore also notifies DriverStatus, but only when ChangeAndNotify reports
            // a change.
            set { if (ChangeAndNotify(ref _rawDriverStatus, value)) OnNamedPropertyChanged(nameof(DriverStatus)); }
        }

        private bool _isSlaveDevice;
        public bool IsSlaveDevice
        {
            get { return _isSlaveDevice; }
            set { if (ChangeAndNotify(ref _isSlaveDevice, value)) OnNamedPropertyChanged(nameof(DriverStatus)); }
        }

        public string DriverStatus => LanguageHelpers.DriverStatusToHumanString(RawDriverStatus, IsSlaveDevice);

        public bool IsSerialValid => !string.IsNullOrEmpty(Serial);

        private string _serial;
        public string Serial
        {
            get { return _serial; }
            private set { if (ChangeAndNotify(ref _serial, value)) OnNamedPropertyChanged(nameof(IsSerialValid)); }
        }

        public bool IsBiosVersionValid => !string.IsNullOrEmpty(BiosVersion);

        private string _biosVersion;
        public string BiosVersion
        {
            get { return _biosVersion; }
            private set { if (ChangeAndNotify(ref _biosVersion, value)) OnNamedPropertyChanged(nameof(IsBiosVersionValid)); }
        }

        /// <summary>
        /// True when at least one of the three sensor readings is present. Each sensor setter
        /// therefore notifies this property alongside its own validity flag.
        /// </summary>
        public bool IsHardwareValid => Temperature.HasValue || FanSpeed.HasValue || CoreVoltage.HasValue;

        public bool IsTemperatureValid => Temperature.HasValue;

        private float? _temperature;
        public float? Temperature
        {
            get { return _temperature; }
            private set { if (ChangeAndNotify(ref _temperature, value)) { OnNamedPropertyChanged(nameof(IsHardwareValid)); OnNamedPropertyChanged(nameof(IsTemperatureValid)); } }
        }

        public bool IsFanSpeedValid => FanSpeed.HasValue;

        private float? _fanSpeed;
        public float? FanSpeed
        {
            get { return _fanSpeed; }
            private set { if (ChangeAndNotify(ref _fanSpeed, value)) { OnNamedPropertyChanged(nameof(IsHardwareValid)); OnNamedPropertyChanged(nameof(IsFanSpeedValid)); } }
        }

        public bool IsCoreVoltageValid => CoreVoltage.HasValue;

        private float? _coreVoltage;
        public float? CoreVoltage
        {
            get { return _coreVoltage; }
            private set { if (ChangeAndNotify(ref _coreVoltage, value)) { OnNamedPropertyChanged(nameof(IsHardwareValid)); OnNamedPropertyChanged(nameof(IsCoreVoltageValid)); } }
        }
        #endregion Public Properties

        #region Public Methods

        public override void OnDiagnosticsUpdated(SystemDiagnostics newDiagnostics)
        {
            // If the card is not found at this chassis and slot, its driver and sensor values keep
            // their previous state. The outputs are refreshed either way.
            var graphicsCardDiagnostics = newDiagnostics.DeviceTree.FindCard<GraphicsCardDiagnostics>(ChassisIndex, SlotIndex);
            if (graphicsCardDiagnostics != null)
            {
                OnDiagnosticsUpdated(graphicsCardDiagnostics);
            }

            foreach (var output in AllOutputs)
            {
                output.OnDiagnosticsUpdated(newDiagnostics);
            }
        }

        #endregion Public Methods

        #region Protected Methods

        protected override void SetupValidationRulesOverride()
        {
            // When outputs exist, each is validated as a child named AllOutputs0, AllOutputs1 and
            // so on, and all are grouped under "AllOutputs". With no outputs, the AllOutputs field
            // itself is validated instead.
            if (AllOutputs.Count > 0)
            {
                for (var index = 0; index < AllOutputs.Count; index++)
                {
                    AddValidatedChild($"{nameof(AllOutputs)}{index}", AllOutputs[index]);
                    AddToGroup(nameof(AllOutputs), $"{nameof(AllOutputs)}{index}");
                }
            }
            else
            {
                AddValidatedField(nameof(AllOutputs));
            }

            AddValidatedField(nameof(DeviceCode));
            AddValidatedField(nameof(Serial));
            AddValidatedField(nameof(BiosVersion));
            // A nonzero status is flagged only when the driver is not in slave mode. For example,
            // 0 gives None, 5 in slave mode gives None, and 5 otherwise gives
            // CardHasInvalidDriverStatus. A null status also counts as nonzero, because a lifted
            // null != 0 comparison is true.
            AddValidatedField(nameof(DriverStatus), () => RawDriverStatus != 0 && !IsSlaveDevice ? CreateResultForRule(ValidationRule.CardHasInvalidDriverStatus) : CreateResultForRule(ValidationRule.None));

            AddToGroup("DeviceOverview", nameof(DeviceCode), nameof(Serial), nameof(BiosVersion), nameof(DriverStatus));

            // Each sensor is paired with its GpuParameter and the card Information. The value is
            // passed as a lambda, so the current property value is read each time it is evaluated.
            AddValidatedHardwareField(nameof(Temperature), GpuParameter.GPU_TEMPERATURE, Information, () => Temperature);
            AddValidatedHardwareField(nameof(FanSpeed), GpuParameter.GPU_FAN_SPEED, Information, () => FanSpeed);
            AddValidatedHardwareField(nameof(CoreVoltage), GpuParameter.GPU_CORE_VOLTAGE, Information, () => CoreVoltage);

            AddToGroup("Hardware", nameof(Temperature), nameof(FanSpeed), nameof(CoreVoltage));
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Writes go through the property setters rather than the fields, so dependent flags such
        /// as DriverStatus, IsHardwareValid and the per-sensor validity properties raise their
        /// change notifications.
        /// </summary>
        private void OnDiagnosticsUpdated(GraphicsCardDiagnostics graphicsCardDiagnostics)
        {
            RawDriverStatus = graphicsCardDiagnostics.DriverStatusCode;
            IsSlaveDevice = graphicsCardDiagnostics.IsDriverInSlaveMode;

            Temperature = graphicsCardDiagnostics.Temperature;
            FanSpeed = graphicsCardDiagnostics.FanSpeed;
            CoreVoltage = graphicsCardDiagnostics.CoreVoltage;
        }

        #endregion Private Methods
    }
}
