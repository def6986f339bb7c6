/*
 * Presents one SQX card's diagnostics. Identity data is captured once in the constructor. Live
 * values (driver status, load, board and four CPU temperatures, and two network ports) are
 * refreshed through OnDiagnosticsUpdated. The public overload receives a whole SystemDiagnostics
 * snapshot, finds this card by chassis and slot, and forwards it to a private overload that pushes
 * values through notifying setters; those setters also raise notifications for derived properties.
 * Each port is wrapped in a nested SqxCardNetworkInformation whose Type rule reads the parent's
 * HasIpConfiguration, so validation state flows between the page and its two port objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using Diagnostics.Inspectors.DecodeCards;
using Diagnostics.Inspectors.Shared;
using Diagnostics.Model;
using Diagnostics.ViewModels.Utilities;
using Diagnostics.Shared.Messages;
using Diagnostics.Shared.Model.HardwareInformation;
using Diagnostics.Shared.Navigation;
using Diagnostics.Shared.Validation;
using Diagnostics.Shared.Validation.Rules;
using Diagnostics.Resources;
using SDK.HWMonitorManaged;

namespace Diagnostics.ViewModels.Pages
{
    public sealed class SqxCardInformationPageViewModel : CardDiagnosticsPageViewModel
    {
        /// <summary>
        /// Mirrors one network port's settings. It keeps a reference to the owning page so its Type
        /// validation can consult the card-wide HasIpConfiguration.
        /// </summary>
        public sealed class SqxCardNetworkInformation : ValidatableViewModel
        {
            private readonly SqxCardInformationPageViewModel _parent;

            private bool _isValid;
            private string _type;
            private IPAddress _address;
            private IPAddress _netmask;
            private IPAddress _gateway;
            private IPAddress _primaryDns;
            private IPAddress _alternateDns;
            private PhysicalAddress _physicalAddress;

            /// <summary>
            /// For an unusable port only _isValid is set and the other fields keep their defaults
            /// (null). OnDiagnosticsUpdated, by contrast, writes IPAddress.Any and
            /// PhysicalAddress.None in that case. Fields are written directly here, so no
            /// notifications are raised during construction.
            /// </summary>
            public SqxCardNetworkInformation(SqxCardInformationPageViewModel parent, SqxNetworkPortDiagnostics portDiagnostics)
            {
                _parent = parent;

                if (!DetermineIfValid(portDiagnostics))
                {
                    _isValid = false;
                    return;
                }

                _isValid = true;

                _type = portDiagnostics.Type;
                _address = portDiagnostics.Address;
                _netmask = portDiagnostics.Netmask;
                _gateway = portDiagnostics.Gateway;
                _primaryDns = portDiagnostics.PrimaryDns;
                _alternateDns = portDiagnostics.AlternateDns;
                _physicalAddress = portDiagnostics.PhysicalAddress.ToPhysicalAddress();
            }

            public bool IsValid
            {
                get { return _isValid; }
                private set { ChangeAndNotify(ref _isValid, value); }
            }

            public string Type
            {
                get { return _type; }
                private set { ChangeAndNotify(ref _type, value); }
            }

            public IPAddress Address
            {
                get { return _address; }
                private set { ChangeAndNotify(ref _address, value); }
            }

            public IPAddress Netmask
            {
                get { return _netmask; }
                private set { ChangeAndNotify(ref _netmask, value); }
            }

            public IPAddress Gateway
            {
                get { return _gateway; }
                private set { ChangeAndNotify(ref _gateway, value); }
            }

            public IPAddress PrimaryDns
            {
                get { return _primaryDns; }
                private set { ChangeAndNotify(ref _primaryDns, value); }
            }

            public IPAddress AlternateDns
            {
                get { return _alternateDns; }
                private set { ChangeAndNotify(ref _alternateDns, value); }
            }

            public PhysicalAddress PhysicalAddress
            {
                get { return _physicalAddress; }
                private set { ChangeAndNotify(ref _physicalAddress, value); }
            }

            private static bool DetermineIfValid(SqxNetworkPortDiagnostics portDiagnostics)
            {
                if (portDiagnostics?.Type == null || Equals(portDiagnostics.Address, IPAddress.Any))
                    return false;
                return true;
            }

            /// <summary>
            /// For an invalid port, every property is reset through its setter so bound views clear
            /// their values, and the method returns before copying anything. For a valid port, all
            /// values are copied from the new diagnostics.
            /// </summary>
            public void OnDiagnosticsUpdated(SqxNetworkPortDiagnostics portDiagnostics)
            {
                if (!DetermineIfValid(portDiagnostics))
                {
                    IsValid = false;
                    Type = "";
                    Address = IPAddress.Any;
                    Netmask = IPAddress.Any;
                    Gateway = IPAddress.Any;
                    PrimaryDns = IPAddress.Any;
                    AlternateDns = IPAddress.Any;
                    PhysicalAddress = System.Net.NetworkInformation.PhysicalAddress.None;
                    return;
                }

                IsValid = true;

                Type = portDiagnostics.Type;
                Address = portDiagnostics.Address;
                Netmask = portDiagnostics.Netmask;
                Gateway = portDiagnostics.Gateway;
                PrimaryDns = portDiagnostics.PrimaryDns;
                AlternateDns = portDiagnostics.AlternateDns;
                PhysicalAddress = portDiagnostics.PhysicalAddress.ToPhysicalAddress();
            }

            /// <summary>
            /// Trace of the Type rule. If any port on the card has IP configuration, the result is
            /// None, even for this port when it is invalid. If this port is valid but the card has
            /// none (for example, its Address is null), the result is InvalidIpInformation. If
            /// neither holds, the result is IpInformationNotAvailable. The remaining fields use the
            /// default registration.
            /// </summary>
            protected override void SetupValidationRulesOverride()
            {
                AddValidatedField(nameof(Type), () => IsValid || _parent.HasIpConfiguration
                    ? (_parent.HasIpConfiguration
                        ? CreateResultForRule(ValidationRule.None)
                        : CreateResultForRule(ValidationRule.InvalidIpInformation))
                    : CreateResultForRule(ValidationRule.IpInformationNotAvailable));
                AddValidatedField(nameof(Address));
                AddValidatedField(nameof(Netmask));
                AddValidatedField(nameof(Gateway));
                AddValidatedField(nameof(PrimaryDns));
                AddValidatedField(nameof(AlternateDns));
                AddValidatedField(nameof(PhysicalAddress));
            }
        }

        private readonly int _cardIndex;
        private readonly SqxCardPageViewModel _parentPage;
        
        private int? _rawDriverStatus;
        /// <summary>
        /// Load is stored as a fraction, where a raw value of 100 maps to 1.0.
        /// </summary>
        private float _load;

        private float? _boardTemperature;
        private float? _cpu1Temperature;
        private float? _cpu2Temperature;
        private float? _cpu3Temperature;
        private float? _cpu4Temperature;

        /// <summary>
        /// Backing fields are set directly, so construction raises no notifications. DeviceCode is
        /// formatted as uppercase hexadecimal, so 255 becomes "FF". Load is divided by 100, so a
        /// raw 37 is stored as 0.37.
        /// </summary>
        public SqxCardInformationPageViewModel(int cardIndex, SqxCardPageViewModel parentPage, SqxCardDiagnostics sqxCardDiagnostics)
            : base(sqxCardDiagnostics)
        {
            if (parentPage == null)
                throw new ArgumentNullException(nameof(parentPage));
            if (sqxCardDiagnostics == null)
                throw new ArgumentNullException(nameof(sqxCardDiagnostics));

            _cardIndex = cardIndex;
            _parentPage = parentPage;

            Information = sqxCardDiagnostics.Information;
            DeviceCode = sqxCardDiagnostics.DeviceCode.ToString("X");
            DeviceIdentifier = sqxCardDiagnostics.DeviceIdentifier;
            FirmwareVersion = sqxCardDiagnostics.FirmwareVersion;
            DriverVersion = sqxCardDiagnostics.DriverVersion;

            _rawDriverStatus = sqxCardDiagnostics.DriverStatusCode;
            _load = sqxCardDiagnostics.Load / 100f;
            _boardTemperature = sqxCardDiagnostics.BoardTemperature;
            _cpu1Temperature = sqxCardDiagnostics.Cpu1Temperature;
            _cpu2Temperature = sqxCardDiagnostics.Cpu2Temperature;
            _cpu3Temperature = sqxCardDiagnostics.Cpu3Temperature;
            _cpu4Temperature = sqxCardDiagnostics.Cpu4Temperature;

            // Exactly two port wrappers are built from indexes 0 and 1, so PortDiagnostics must
            // hold at least two entries. Extra entries are ignored.
            IpConfiguration = new List<SqxCardNetworkInformation>
                              {
                                  new SqxCardNetworkInformation(this, sqxCardDiagnostics.PortDiagnostics[0]),
                                  new SqxCardNetworkInformation(this, sqxCardDiagnostics.PortDiagnostics[1])
                              };
        }

        public SQXCardInformationModel Information { get; }

        public override bool HasValidInformation => true;

        public override INavigatableViewModel Parent => _parentPage;

        public override string NavigationName => CardName;

        /// <summary>
        /// Embeds Load with P0 formatting, so 0.37 is shown as 37 percent. The Load setter raises
        /// this property's change notification.
        /// </summary>
        public override string NavigationSubheading => $"(Chassis {ChassisDisplayIndex}, Slot {SlotDisplayIndex}, {Load:P0} Load)";

        public override bool IsKnownCard => true;

        public string DeviceCode { get; }

        public string DeviceIdentifier { get; }

        public Version FirmwareVersion { get; }

        public Version DriverVersion { get; }

        /// <summary>
        /// DriverStatus is computed from this value, so its notification is raised here, and only
        /// when ChangeAndNotify returns true.
        /// </summary>
        public int? RawDriverStatus
        {
            get { return _rawDriverStatus; }
            set
            {
                if (!ChangeAndNotify(ref _rawDriverStatus, value))
                    return;
                this.OnNamedPropertyChanged(nameof(DriverStatus));
            }
        }

        /// <summary>
        /// Has no backing field and is recomputed on every read. It relies on the RawDriverStatus
        /// setter to announce changes.
        /// </summary>
        public string DriverStatus
        {
            get { return LanguageHelpers.DriverStatusToHumanString(RawDriverStatus, emptyForUnknown: false); }
        }

        public float Load
        {
            get { return _load; }
            private set
            {
                if (ChangeAndNotify(ref _load, value))
                {
                    this.OnNamedPropertyChanged(nameof(NavigationSubheading));
                }
            }
        }
        
        /// <summary>
        /// True if any of the five sensors has a valid reading. Each temperature setter raises this
        /// property's change notification along with its own validity flag.
        /// </summary>
        public bool IsAnyHardwareValid =>
            IsBoardTemperatureValid ||
            IsCpu1TemperatureValid ||
            IsCpu2TemperatureValid ||
            IsCpu3TemperatureValid ||
            IsCpu4TemperatureValid;

        /// <summary>
        /// A reading is valid when present and its magnitude exceeds 0.01. A value of exactly 0 or
        /// 0.005 is treated as no reading, while -5 is valid. The four CPU flags below apply the
        /// same rule.
        /// </summary>
        public bool IsBoardTemperatureValid => BoardTemperature.HasValue && Math.Abs(BoardTemperature.Value) > 0.01f;

        public float? BoardTemperature
        {
            get { return _boardTemperature; }
            private set
            {
                if (!ChangeAndNotify(ref _boardTemperature, value))
                    return;
                this.OnNamedPropertyChanged(nameof(IsBoardTemperatureValid));
                this.OnNamedPropertyChanged(nameof(IsAnyHardwareValid));
            }
        }

        public bool IsCpu1TemperatureValid => Cpu1Temperature.HasValue && Math.Abs(Cpu1Temperature.Value) > 0.01f;

        public float? Cpu1Temperature
        {
            get { return _cpu1Temperature; }
            private set
            {
                if (!ChangeAndNotify(ref _cpu1Temperature, value))
                    return;
                this.OnNamedPropertyChanged(nameof(IsCpu1TemperatureValid));
                this.OnNamedPropertyChanged(nameof(IsAnyHardwareValid));
            }
        }

        public bool IsCpu2TemperatureValid => Cpu2Temperature.HasValue && Math.Abs(Cpu2Temperature.Value) > 0.01f;

        public float? Cpu2Temperature
        {
            get { return _cpu2Temperature; }
            private set
            {
                if (!ChangeAndNotify(ref _cpu2Temperature, value))
                    return;
                this.OnNamedPropertyChanged(nameof(IsCpu2TemperatureValid));
                this.OnNamedPropertyChanged(nameof(IsAnyHardwareValid));
            }
        }

        public bool IsCpu3TemperatureValid => Cpu3Temperature.HasValue && Math.Abs(Cpu3Temperature.Value) > 0.01f;

        public float? Cpu3Temperature
        {
            get { return _cpu3Temperature; }
            private set
            {
                if (!ChangeAndNotify(ref _cpu3Temperature, value))
                    return;
                this.OnNamedPropertyChanged(nameof(IsCpu3TemperatureValid));
                this.OnNamedPropertyChanged(nameof(IsAnyHardwareValid));
            }
        }

        public bool IsCpu4TemperatureValid => Cpu4Temperature.HasValue && Math.Abs(Cpu4Temperature.Value) > 0.01f;

        public float? Cpu4Temperature
        {
            get { return _cpu4Temperature; }
            private set
            {
                if (!ChangeAndNotify(ref _cpu4Temperature, value))
                    return;
                this.OnNamedPropertyChanged(nameof(IsCpu4TemperatureValid));
                this.OnNamedPropertyChanged(nameof(IsAnyHardwareValid));
            }
        }

        /// <summary>
        /// True when any port is valid and has a non-null address other than IPAddress.Any. It has
        /// no setter, so the private OnDiagnosticsUpdated compares its value before and after the
        /// port updates to raise its notification.
        /// </summary>
        public bool HasIpConfiguration => IpConfiguration.Any(config => config.IsValid && config.Address != null && !Equals(config.Address, IPAddress.Any));

        public List<SqxCardNetworkInformation> IpConfiguration { get; }

        /// <summary>
        /// Looks the card up again by ChassisIndex and SlotIndex. If the card is not found in the
        /// new snapshot, the last values are kept unchanged.
        /// </summary>
        public override void OnDiagnosticsUpdated(SystemDiagnostics newDiagnostics)
        {
            var cardDiagnostics = newDiagnostics.DeviceTree.FindCard<SqxCardDiagnostics>(ChassisIndex, SlotIndex);
            if (cardDiagnostics != null)
                OnDiagnosticsUpdated(cardDiagnostics);
        }

        /// <summary>
        /// Registers rules and grouping for the four groups: DeviceOverview, Utilisation, Hardware
        /// and IpConfiguration.
        /// </summary>
        protected override void SetupValidationRulesOverride()
        {
            AddValidatedField(nameof(DeviceCode));
            AddValidatedField(nameof(DeviceIdentifier));
            AddValidatedField(nameof(FirmwareVersion));
            AddValidatedField(nameof(DriverVersion));
            // Any non-zero status gives a warning. A null status also does, because null != 0 is
            // true for int?.
            AddValidatedField(nameof(DriverStatus), () =>
            {
                if (RawDriverStatus != 0)
                    return CreateResultForRule(ValidationRule.DriverStatusWarning);
                return CreateResultForRule(ValidationRule.None);
            });

            AddToGroup("DeviceOverview", nameof(DeviceCode), nameof(DeviceIdentifier), nameof(FirmwareVersion), nameof(DriverVersion), nameof(DriverStatus));

            // A magnitude above 1.0 is invalid. For example, a raw load of 150 becomes 1.5 and
            // yields InvalidValueGiven, and -150 does too.
            AddValidatedField(nameof(Load), () =>
            {
                if (Math.Abs(Load) > 1.0f)
                    return CreateResultForRule(ValidationRule.InvalidValueGiven);
                return CreateResultForRule(ValidationRule.None);
            });

            AddToGroup("Utilisation", nameof(Load));

            // Each lambda reads the current property value when it is invoked, so validation sees
            // values set by later updates.
            AddValidatedHardwareField(nameof(BoardTemperature), SqxParameter.SQX_BOARD_TEMPERATURE, Information, () => BoardTemperature);
            AddValidatedHardwareField(nameof(Cpu1Temperature), SqxParameter.SQX_CORE_CPU_1_TEMPERATURE, Information, () => Cpu1Temperature);
            AddValidatedHardwareField(nameof(Cpu2Temperature), SqxParameter.SQX_CORE_CPU_2_TEMPERATURE, Information, () => Cpu2Temperature);
            AddValidatedHardwareField(nameof(Cpu3Temperature), SqxParameter.SQX_CORE_CPU_3_TEMPERATURE, Information, () => Cpu3Temperature);
            AddValidatedHardwareField(nameof(Cpu4Temperature), SqxParameter.SQX_CORE_CPU_4_TEMPERATURE, Information, () => Cpu4Temperature);

            AddToGroup("Hardware", nameof(BoardTemperature), nameof(Cpu1Temperature), nameof(Cpu2Temperature), nameof(Cpu3Temperature), nameof(Cpu4Temperature));

            // Registers each port as a child named IpConfiguration0, IpConfiguration1 and so on,
            // and groups the children under IpConfiguration.
            for (var i = 0; i < IpConfiguration.Count; i++)
            {
                AddValidatedChild($"{nameof(IpConfiguration)}{i}", IpConfiguration[i]);
                AddToGroup(nameof(IpConfiguration), $"{nameof(IpConfiguration)}{i}");
            }
        }

        /// <summary>
        /// Scalar values are pushed first. HasIpConfiguration is captured before the two port
        /// updates and compared afterwards, because it has no setter of its own to announce a
        /// change.
        /// </summary>
        private void OnDiagnosticsUpdated(SqxCardDiagnostics sqxCardDiagnostics)
        {
            RawDriverStatus = sqxCardDiagnostics.DriverStatusCode;
            Load = sqxCardDiagnostics.Load / 100f;
            BoardTemperature = sqxCardDiagnostics.BoardTemperature;
            Cpu1Temperature = sqxCardDiagnostics.Cpu1Temperature;
            Cpu2Temperature = sqxCardDiagnostics.Cpu2Temperature;
            Cpu3Temperature = sqxCardDiagnostics.Cpu3Temperature;
            Cpu4Temperature = sqxCardDiagnostics.Cpu4Temperature;

            var hadIpConfig = HasIpConfiguration;
            
            IpConfiguration[0].OnDiagnosticsUpdated(sqxCardDiagnostics.PortDiagnostics[0]);
            IpConfiguration[1].OnDiagnosticsUpdated(sqxCardDiagnostics.PortDiagnostics[1]);

            if (hadIpConfig != HasIpConfiguration)
                this.OnNamedPropertyChanged(nameof(HasIpConfiguration));
        }
    }
}
