/*
 * Presents one chassis as a navigation page. The constructor copies fan speeds, temperatures and
 * power-supply readings from a ChassisDiagnostics snapshot. Later snapshots arrive through the
 * public OnDiagnosticsUpdated, which finds the chassis with the same Index and pushes its readings
 * through the private setters. Each setter announces the derived validity flags only when the
 * stored value changes, so bindings on flags such as HasValidTemperatures stay current, and
 * power-supply readings of 0 are stored as null both at construction and on update. The card list
 * is rebuilt on each read by filtering the system-wide GPU, capture and sqx card collections by
 * this chassis Index, and validation rules tie each reading to a hardware parameter and gather
 * them into named groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Diagnostics.Shared.Model;
using Diagnostics.Shared.Model.HardwareInformation;
using Diagnostics.Shared.Navigation;
using Diagnostics.Model;
using SDK.HWMonitorManaged;

namespace Diagnostics.ViewModels.Pages
{
    /// <summary>
    /// Parent is the ChassisPageViewModel that created this page, and Index ties the page both to
    /// the matching chassis in each update and to the cards whose ChassisIndex equals it.
    /// </summary>
    public sealed class ChassisInformationPageViewModel : DiagnosticsPageViewModel
    { 
        private readonly MotherboardInformation _motherboardInformation;
        private readonly SystemDiagnosticsViewModel _systemDiagnosticsViewModel;
        private readonly ChassisPageViewModel _parentPage;

        /// <summary>
        /// Backing fields for the readings: null means the reading is absent, and for the
        /// power-supply fields a 0 reading is also stored as null.
        /// </summary>
        private float? _leftFanSpeed;
        private float? _middleFanSpeed;
        private float? _rightFanSpeed;

        private float? _leftTemperature;
        private float? _middleTemperature;
        private float? _rightTemperature;

        private float? _psuTemperature;
        private float? _psuVoltagePlus12;
        private float? _psuVoltagePlus33;
        private float? _psuVoltage5Vsb;
        private float? _psuVoltagePlus5;
        private float? _psuVoltagePlus18;

        /// <summary>
        /// All four arguments are required, and a null for any of them throws ArgumentNullException
        /// before any state is set; after this the readings change only through
        /// OnDiagnosticsUpdated.
        /// </summary>
        public ChassisInformationPageViewModel(SystemDiagnosticsViewModel systemDiagnosticsViewModel, ChassisPageViewModel parentPage, MotherboardInformation motherboardInformation, ChassisDiagnostics diagnostics)
        {
            if (systemDiagnosticsViewModel == null)
                throw new ArgumentNullException("systemDiagnosticsViewModel");
            if (parentPage == null)
                throw new ArgumentNullException("parentPage");
            if (motherboardInformation == null)
                throw new ArgumentNullException("motherboardInformation");
            if (diagnostics == null)
                throw new ArgumentNullException("diagnostics");

            _motherboardInformation = motherboardInformation;
            _systemDiagnosticsViewModel = systemDiagnosticsViewModel;
            _parentPage = parentPage;

            // NavigationName and ChassisName both take diagnostics.Name, and Index is fixed for
            // the object's lifetime, so later updates are matched only against this original
            // index.
            NavigationName = diagnostics.Name;
            Information = diagnostics.Information;
            ChassisName = diagnostics.Name;
            Index = diagnostics.Index;

            // Fan speeds and temperatures are copied as they are, so a 0 here stays 0 and counts
            // as a valid reading, unlike the power-supply values below.
            _leftFanSpeed = diagnostics.LeftFanSpeed;
            _middleFanSpeed = diagnostics.MiddleFanSpeed;
            _rightFanSpeed = diagnostics.RightFanSpeed;

            _leftTemperature = diagnostics.LeftTemperature;
            _middleTemperature = diagnostics.MiddleTemperature;
            _rightTemperature = diagnostics.RightTemperature;

            // When PowerSupply is null, null == 0 is false and the null-conditional yields null; a
            // reading of exactly 0 becomes null. Example: Temperature 0 gives null, 41.5 gives
            // 41.5, and a missing PowerSupply gives null.
            _psuTemperature = (diagnostics.PowerSupply?.Temperature == 0) ? null : diagnostics.PowerSupply?.Temperature;
            _psuVoltagePlus12 = (diagnostics.PowerSupply?.VoltagePlus12 == 0) ? null : diagnostics.PowerSupply?.VoltagePlus12;
            _psuVoltagePlus33 = (diagnostics.PowerSupply?.VoltagePlus3_3 == 0) ? null : diagnostics.PowerSupply?.VoltagePlus3_3;
            _psuVoltage5Vsb = (diagnostics.PowerSupply?.Voltage5VSB == 0) ? null : diagnostics.PowerSupply?.Voltage5VSB;
            _psuVoltagePlus5 = (diagnostics.PowerSupply?.VoltagePlus5 == 0) ? null : diagnostics.PowerSupply?.VoltagePlus5;
            _psuVoltagePlus18 = (diagnostics.PowerSupply?.VoltagePlus1_8 == 0) ? null : diagnostics.PowerSupply?.VoltagePlus1_8;
        }

        /// <summary>
        /// Always reports valid information, regardless of which readings are present.
        /// </summary>
        public override bool HasValidInformation { get { return true; } }
        public override INavigatableViewModel Parent { get { return _parentPage; } }
        public override string NavigationName { get; }
        /// <summary>
        /// Reads CardCount, which rebuilds the card list on each access; three matching cards give
        /// "(3 Cards)".
        /// </summary>
        public override string NavigationSubheading { get { return $"({CardCount} Cards)"; } }
        public BackplaneInformationModel Information { get; }
        public string ChassisName { get; }
        public int Index { get;  }
        /// <summary>
        /// One-based form of Index: Index 0 displays as 1.
        /// </summary>
        public int DisplayedIndex { get { return Index + 1; } }
        public int CardCount { get { return AllCards.Count; } }
        
        /// <summary>
        /// A new list is built on every read, so it reflects the current system-wide card
        /// collections, but nothing here raises a change notification for it when those collections
        /// change.
        /// </summary>
        public List<CardDiagnosticsPageViewModel> AllCards
        {
            get
            {
                var gpus =
                    _systemDiagnosticsViewModel.GraphicsCards.AllGraphicsCards.Where(gpu => gpu.ChassisIndex == Index)
                        .Cast<CardDiagnosticsPageViewModel>();
                var captureCards =
                    _systemDiagnosticsViewModel.CaptureCards.AllCaptureCards.Where(captureCard => captureCard.ChassisIndex == Index)
                        .Cast<CardDiagnosticsPageViewModel>();
                var sqxCards =
                    _systemDiagnosticsViewModel.SqxCards.AllSqxCards.Where(sqxCard => sqxCard.ChassisIndex == Index)
                        .Cast<CardDiagnosticsPageViewModel>();

                // Cards of all three kinds are merged and sorted by SlotIndex; OrderBy is stable,
                // so cards that share a slot keep the order GPU, capture, sqx.
                return gpus.Concat(captureCards).Concat(sqxCards).OrderBy(card => card.SlotIndex).ToList();
            }
        }

        /// <summary>
        /// True when at least one of the three temperatures has a value; a 0 reading still counts.
        /// </summary>
        public bool HasValidTemperatures
        {
            get { return IsLeftTemperatureValid || IsMiddleTemperatureValid || IsRightTemperatureValid; }
        }

        public bool IsLeftTemperatureValid
        {
            get { return LeftTemperature.HasValue; }
        }

        public float? LeftTemperature
        {
            get { return _leftTemperature; }
            // The setter is private, so only the update path writes it; when the value changes,
            // IsLeftTemperatureValid and HasValidTemperatures are announced too, because they are
            // computed and have no setters of their own to notify.
            private set
            {
                if (ChangeAndNotify(ref _leftTemperature, value))
                {
                    OnNamedPropertyChanged("IsLeftTemperatureValid");
                    OnNamedPropertyChanged("HasValidTemperatures");
                }
            }
        }

        public bool IsMiddleTemperatureValid
        {
            get { return MiddleTemperature.HasValue; }
        }

        public float? MiddleTemperature
        {
            get { return _middleTemperature; }
            // Same pattern as LeftTemperature, announcing IsMiddleTemperatureValid and
            // HasValidTemperatures on change.
            private set
            {
                if (ChangeAndNotify(ref _middleTemperature, value))
                {
                    OnNamedPropertyChanged("IsMiddleTemperatureValid");
                    OnNamedPropertyChanged("HasValidTemperatures");
                }
            }
        }

        public bool IsRightTemperatureValid
        {
            get { return RightTemperature.HasValue; }
        }

        public float? RightTemperature
        {
            get { return _rightTemperature; }
            // Same pattern as LeftTemperature, announcing IsRightTemperatureValid and
            // HasValidTemperatures on change.
            private set
            {
                if (ChangeAndNotify(ref _rightTemperature, value))
                {
                    OnNamedPropertyChanged("IsRightTemperatureValid");
                    OnNamedPropertyChanged("HasValidTemperatures");
                }
            }
        }

        /// <summary>
        /// True when at least one fan speed has a value.
        /// </summary>
        public bool HasValidFanSpeeds
        {
            get { return IsLeftFanSpeedValid || IsMiddleFanSpeedValid || IsRightFanSpeedValid; }
        }

        public bool IsLeftFanSpeedValid
        {
            get { return LeftFanSpeed.HasValue; }
        }

        public float? LeftFanSpeed
        {
            get { return _leftFanSpeed; }
            // Announces IsLeftFanSpeedValid and HasValidFanSpeeds only when ChangeAndNotify
            // reports a change, so repeated identical readings raise nothing extra.
            private set
            {
                if (ChangeAndNotify(ref _leftFanSpeed, value))
                {
                    OnNamedPropertyChanged("IsLeftFanSpeedValid");
                    OnNamedPropertyChanged("HasValidFanSpeeds");
                }
            }
        }

        public bool IsMiddleFanSpeedValid
        {
            get { return MiddleFanSpeed.HasValue; }
        }

        public float? MiddleFanSpeed
        {
            get { return _middleFanSpeed; }
            private set
            {
                if (ChangeAndNotify(ref _middleFanSpeed, value))
                {
                    OnNamedPropertyChanged("IsMiddleFanSpeedValid");
                    OnNamedPropertyChanged("HasValidFanSpeeds");
                }
            }
        }

        public bool IsRightFanSpeedValid
        {
            get { return RightFanSpeed.HasValue; }
        }

        public float? RightFanSpeed
        {
            get { return _rightFanSpeed; }
            private set
            {
                if (ChangeAndNotify(ref _rightFanSpeed, value))
                {
                    OnNamedPropertyChanged("IsRightFanSpeedValid");
                    OnNamedPropertyChanged("HasValidFanSpeeds");
                }
            }
        }

        /// <summary>
        /// Depends on PsuTemperature alone; the voltages are judged separately by
        /// HasValidPsuVoltages.
        /// </summary>
        public bool HasValidPsuInformation
        {
            get { return PsuTemperature.HasValue;}
        }

        public float? PsuTemperature
        {
            get { return _psuTemperature; }
            private set
            {
                // A 0 is turned into null before the comparison, so going from 35 to 0 clears the
                // value and turns HasValidPsuInformation false; a null input stays null because
                // null == 0 is false.
                if(ChangeAndNotify(ref _psuTemperature, value == 0 ? null : value))
                    OnNamedPropertyChanged("HasValidPsuInformation");
            }
        }

        /// <summary>
        /// Needs all five voltages: one missing or zero rail makes the whole set invalid, unlike
        /// temperatures and fans, where any single reading is enough. Example: 12.1, 3.3, 5.0, 5.1
        /// and null gives false.
        /// </summary>
        public bool HasValidPsuVoltages
        {
            get
            {
                return PsuVoltagePlus12.HasValue && PsuVoltagePlus12 != 0
                    && PsuVoltagePlus3_3.HasValue && PsuVoltagePlus3_3 != 0
                    && PsuVoltage5VSB.HasValue && PsuVoltage5VSB != 0
                    && PsuVoltagePlus5.HasValue && PsuVoltagePlus5 != 0
                    && PsuVoltagePlus1_8.HasValue && PsuVoltagePlus1_8 != 0;
            }
        }

        public float? PsuVoltagePlus12
        {
            get { return _psuVoltagePlus12; }
            private set
            {
                // Each of the five voltage setters that changes its value announces
                // HasValidPsuVoltages again, since that flag depends on all of them.
                if(ChangeAndNotify(ref _psuVoltagePlus12, value == 0 ? null : value))
                    OnNamedPropertyChanged("HasValidPsuVoltages");
            }
        }

        public float? PsuVoltagePlus3_3
        {
            get { return _psuVoltagePlus33; }
            private set
            {
                if (ChangeAndNotify(ref _psuVoltagePlus33, value == 0 ? null : value))
                    OnNamedPropertyChanged("HasValidPsuVoltages");
            }
        }

        public float? PsuVoltage5VSB
        {
            get { return _psuVoltage5Vsb; }
            private set
            {
                if (ChangeAndNotify(ref _psuVoltage5Vsb, value == 0 ? null : value))
                    OnNamedPropertyChanged("HasValidPsuVoltages");
            }
        }

        public float? PsuVoltagePlus5
        {
            get { return _psuVoltagePlus5; }
            private set
            {
                if (ChangeAndNotify(ref _psuVoltagePlus5, value == 0 ? null : value))
                    OnNamedPropertyChanged("HasValidPsuVoltages");
            }
        }

        public float? PsuVoltagePlus1_8
        {
            get { return _psuVoltagePlus18; }
            private set
            {
                if (ChangeAndNotify(ref _psuVoltagePlus18, value == 0 ? null : value))
                    OnNamedPropertyChanged("HasValidPsuVoltages");
            }
        }

        /// <summary>
        /// Takes the first chassis whose Index matches; if the new snapshot has none, this page
        /// keeps its previous readings and does not clear them.
        /// </summary>
        public override void OnDiagnosticsUpdated(SystemDiagnostics newDiagnostics)
        {
            var chassis = newDiagnostics.DeviceTree.Chassis.FirstOrDefault(c => c.Index == Index);
            if (chassis != null)
                OnDiagnosticsUpdated(chassis);
        }

        /// <summary>
        /// Temperatures and fans are checked against ChassisParameter values using both the
        /// backplane Information and the motherboard information, while PSU fields use
        /// ChassisPsuParameter with the motherboard information alone. Each lambda reads its
        /// property when invoked, so it sees the latest value rather than the one at registration.
        /// </summary>
        protected override void SetupValidationRulesOverride()
        {
            // basic fields
            AddValidatedField("BackPanel");

            // temperatures
            AddValidatedHardwareField(nameof(LeftTemperature), ChassisParameter.TEMP_LEFT, Information, _motherboardInformation, () => LeftTemperature);
            AddValidatedHardwareField(nameof(MiddleTemperature), ChassisParameter.TEMP_MIDDLE, Information, _motherboardInformation, () => MiddleTemperature);
            AddValidatedHardwareField(nameof(RightTemperature), ChassisParameter.TEMP_RIGHT, Information, _motherboardInformation, () => RightTemperature);
            // Uses the same nameof names as the registrations above, so renaming a property keeps
            // the group and its fields in step.
            AddToGroup("Temperatures", nameof(LeftTemperature), nameof(MiddleTemperature), nameof(RightTemperature));

            // fan speeds
            AddValidatedHardwareField(nameof(LeftFanSpeed), ChassisParameter.FAN_LEFT, Information, _motherboardInformation, () => LeftFanSpeed);
            AddValidatedHardwareField(nameof(MiddleFanSpeed), ChassisParameter.FAN_MIDDLE, Information, _motherboardInformation, () => MiddleFanSpeed);
            AddValidatedHardwareField(nameof(RightFanSpeed), ChassisParameter.FAN_RIGHT, Information, _motherboardInformation, () => RightFanSpeed);
            AddToGroup("FanSpeeds", nameof(LeftFanSpeed), nameof(MiddleFanSpeed), nameof(RightFanSpeed));

            // PSU fields
            AddValidatedHardwareField(nameof(PsuTemperature), ChassisPsuParameter.CHASSIS_PSU_TEMPERATURE, _motherboardInformation, () => PsuTemperature);
            AddValidatedHardwareField(nameof(PsuVoltagePlus12), ChassisPsuParameter.CHASSIS_PSU_VOLTAGE_PLUS_12, _motherboardInformation, () => PsuVoltagePlus12);
            AddValidatedHardwareField(nameof(PsuVoltagePlus3_3), ChassisPsuParameter.CHASSIS_PSU_VOLTAGE_PLUS_3_3, _motherboardInformation, () => PsuVoltagePlus3_3);
            AddValidatedHardwareField(nameof(PsuVoltage5VSB), ChassisPsuParameter.CHASSIS_PSU_VOLTAGE_5VSB, _motherboardInformation, () => PsuVoltage5VSB);
            AddValidatedHardwareField(nameof(PsuVoltagePlus5), ChassisPsuParameter.CHASSIS_PSU_VOLTAGE_PLUS_5, _motherboardInformation, () => PsuVoltagePlus5);
            AddValidatedHardwareField(nameof(PsuVoltagePlus1_8), ChassisPsuParameter.CHASSIS_PSU_VOLTAGE_PLUS_1_8, _motherboardInformation, () => PsuVoltagePlus1_8);
            AddToGroup("PowerSupply", 
                nameof(PsuTemperature),
                nameof(PsuVoltagePlus12),
                nameof(PsuVoltagePlus3_3),
                nameof(PsuVoltage5VSB),
                nameof(PsuVoltagePlus5),
                nameof(PsuVoltagePlus1_8)
                );
        }

        //update the chassis values
        private void OnDiagnosticsUpdated(ChassisDiagnostics chassisDiagnostics)
        {
            // Writes go through the property setters rather than the fields, so change
            // notifications and the zero-to-null rule for power-supply values both apply.
            LeftFanSpeed = chassisDiagnostics.LeftFanSpeed;
            MiddleFanSpeed = chassisDiagnostics.MiddleFanSpeed;
            RightFanSpeed = chassisDiagnostics.RightFanSpeed;

            LeftTemperature = chassisDiagnostics.LeftTemperature;
            MiddleTemperature = chassisDiagnostics.MiddleTemperature;
            RightTemperature = chassisDiagnostics.RightTemperature;

            // A null PowerSupply sets all six power-supply values to null, which clears both PSU
            // flags.
            PsuTemperature = chassisDiagnostics.PowerSupply?.Temperature;
            PsuVoltagePlus12 = chassisDiagnostics.PowerSupply?.VoltagePlus12;
            PsuVoltagePlus3_3 = chassisDiagnostics.PowerSupply?.VoltagePlus3_3;
            PsuVoltage5VSB = chassisDiagnostics.PowerSupply?.Voltage5VSB;
            PsuVoltagePlus5 = chassisDiagnostics.PowerSupply?.VoltagePlus5;
            PsuVoltagePlus1_8 = chassisDiagnostics.PowerSupply?.VoltagePlus1_8;
        }
    }
}
