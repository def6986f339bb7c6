/*
 * View model for a host-machine diagnostics page: it holds the SBC temperature, one temperature
 * per processor core and eleven voltage readings. The constructor seeds these from a
 * MachineDiagnostics snapshot, and OnDiagnosticsUpdated later overwrites them from each new
 * SystemDiagnostics. Each nullable reading feeds an Is...Valid flag, which rolls up into
 * HasValidTemperatures or HasValidVoltages and then into HasValidInformation, and the setters
 * raise change notifications for that whole chain. SetupValidationRulesOverride ties each reading
 * to a hardware limit and sorts the readings into "Temperatures" and "Voltages" groups. The
 * core-temperature list is built once in the constructor and afterwards only updated in place by
 * index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Diagnostics.Shared.Model.HardwareInformation;
using static Diagnostics.Model.SystemHardwareDiagnostics;
using Diagnostics.Shared.Validation;
using SDK.HWMonitorManaged;

namespace Diagnostics.ViewModels.Pages
{
    public sealed class HostMachinePageViewModel : DiagnosticsPageViewModel
    {
        /// <summary>
        /// Kept only so that SetupValidationRulesOverride can resolve chassis limits; nothing else
        /// in this class reads it.
        /// </summary>
        private readonly Shared.Model.MotherboardInformation _motherboardInformation;
        /// <summary>
        /// Comes from the constructor's defaultChassis argument unchecked, so it may be null; it is
        /// passed on to every chassis validation rule.
        /// </summary>
        private readonly BackplaneInformationModel _backplaneInformation;
        /// <summary>
        /// Each nullable reading below uses null to mean the value is absent, and null makes the
        /// matching Is...Valid flag false.
        /// </summary>
        private float? _sbcTemperature;
        private float? _voltage3Vsb;
        private float? _voltageAvcc;
        private float? _voltageBattery;
        private float? _voltageCore1;
        private float? _voltageCore2;
        private float? _voltageMinus12;
        private float? _voltageMinus5;
        private float? _voltagePlus12;
        private float? _voltagePlus5;
        private float? _voltagePlus33;
        private float? _voltageVtt;

        /// <summary>
        /// Only machineDiagnostics is null-checked. Fields are assigned directly rather than
        /// through the private setters, so construction raises no change notifications.
        /// </summary>
        public HostMachinePageViewModel(BackplaneInformationModel defaultChassis, MachineDiagnostics machineDiagnostics)
        {
            if (machineDiagnostics == null) { throw new ArgumentNullException("machineDiagnostics"); }

            _motherboardInformation = machineDiagnostics.Motherboard;
            _backplaneInformation = defaultChassis;
            _sbcTemperature = machineDiagnostics.SbcTemperature;

            ProcessorTemperatures = new List<ProcessorTemperatureViewModel>();
            // Builds one child per core, in array order, passing the zero-based index. For
            // example, three core readings give children with DisplayIndex 1, 2 and 3.
            for (var i = 0; i < machineDiagnostics.ProcessorCoreTemperatures.Length; i++)
            {
                ProcessorTemperatures.Add(new ProcessorTemperatureViewModel(this, i, machineDiagnostics.ProcessorCoreTemperatures[i]));
            }

            _voltage3Vsb = machineDiagnostics.Voltage3VSB;
            _voltageAvcc = machineDiagnostics.VoltageAVCC;
            _voltageBattery = machineDiagnostics.VoltageBattery;
            _voltageCore1 = machineDiagnostics.VoltageCore1;
            _voltageCore2 = machineDiagnostics.VoltageCore2;
            _voltageMinus12 = machineDiagnostics.VoltageMinus12;
            _voltageMinus5 = machineDiagnostics.VoltageMinus5;
            _voltagePlus12 = machineDiagnostics.VoltagePlus12;
            _voltagePlus5 = machineDiagnostics.VoltagePlus5;
            _voltagePlus33 = machineDiagnostics.VoltagePlus3_3;
            _voltageVtt = machineDiagnostics.VoltageVTT;
        }

        public override bool HasValidInformation
        {
            // True as soon as any single temperature or voltage is present, so the page counts as
            // having information even if most readings are null.
            get { return HasValidTemperatures || HasValidVoltages; }
        }

        public override string NavigationName
        {
            get { return "Host Machine"; }
        }

        #region Temperature Information
        public bool HasValidTemperatures
        {
            // Core temperatures are plain floats, so a non-empty core list alone makes this true,
            // whatever the SBC reading is.
            get { return IsSbcTemperatureValid || ProcessorTemperatures.Any(); }
        }

        public bool IsSbcTemperatureValid
        {
            get { return SbcTemperature.HasValue; }
        }

        public float? SbcTemperature
        {
            get { return _sbcTemperature; }
            private set
            {
                // The dependent flags are raised only when ChangeAndNotify reports a change, so an
                // unchanged value produces no extra notifications.
                if (ChangeAndNotify(ref _sbcTemperature, value))
                {
                    // Raised from the narrowest flag to the broadest, matching how each flag is
                    // computed from the one before it.
                    OnNamedPropertyChanged("IsSbcTemperatureValid");
                    OnNamedPropertyChanged("HasValidTemperatures");
                    OnNamedPropertyChanged("HasValidInformation");
                }
            }
        }

        /// <summary>
        /// Created in the constructor with one entry per core; it is never resized, and
        /// OnDiagnosticsUpdated replaces only the Temperature of each existing entry.
        /// </summary>
        public List<ProcessorTemperatureViewModel> ProcessorTemperatures { get; }
        #endregion Temperature Information

        #region Voltage Information
        public bool HasValidVoltages
        {
            // An OR over all eleven voltage flags, so one non-null voltage is enough to make this
            // true.
            get { return IsVoltage3VSBValid || IsVoltageAVCCValid || IsVoltageBatteryValid || IsVoltageCore1Valid || IsVoltageCore2Valid || IsVoltageMinus12Valid || IsVoltageMinus5Valid || IsVoltagePlus12Valid || IsVoltagePlus5Valid || IsVoltagePlus3_3Valid || IsVoltageVTTValid; }
        }

        public bool IsVoltage3VSBValid
        {
            get { return Voltage3VSB.HasValue; }
        }

        public float? Voltage3VSB
        {
            get { return _voltage3Vsb; }
            private set
            {
                // Every voltage setter below follows this pattern: its own flag, then
                // HasValidVoltages, then HasValidInformation, only when the value changed.
                if (ChangeAndNotify(ref _voltage3Vsb, value))
                {
                    OnNamedPropertyChanged("IsVoltage3VSBValid");
                    OnNamedPropertyChanged("HasValidVoltages");
                    OnNamedPropertyChanged("HasValidInformation");
                }
            }
        }

        public bool IsVoltageAVCCValid
        {
            get { return VoltageAVCC.HasValue; }
        }

        public float? VoltageAVCC
        {
            get { return _voltageAvcc; }
            private set
            {
                if (ChangeAndNotify(ref _voltageAvcc, value))
                {
                    OnNamedPropertyChanged("IsVoltageAVCCValid");
                    OnNamedPropertyChanged("HasValidVoltages");
                    OnNamedPropertyChanged("HasValidInformation");
                }
            }
        }

        public bool IsVoltageBatteryValid
        {
            get { return VoltageBattery.HasValue; }
        }

        public float? VoltageBattery
        {
            get { return _voltageBattery; }
            private set
            {
                if (ChangeAndNotify(ref _voltageBattery, value))
                {
                    OnNamedPropertyChanged("IsVoltageBatteryValid");
                    OnNamedPropertyChanged("HasValidVoltages");
                    OnNamedPropertyChanged("HasValidInformation");
                }
            }
        }

        public bool IsVoltageCore1Valid
        {
            get { return VoltageCore1.HasValue; }
        }

        public float? VoltageCore1
        {
            get { return _voltageCore1; }
            private set
            {
                if (ChangeAndNotify(ref _voltageCore1, value))
                {
                    OnNamedPropertyChanged("IsVoltageCore1Valid");
                    OnNamedPropertyChanged("HasValidVoltages");
                    OnNamedPropertyChanged("HasValidInformation");
                }
            }
        }

        public bool IsVoltageCore2Valid
        {
            get { return VoltageCore2.HasValue; }
        }

        public float? VoltageCore2
        {
            get { return _voltageCore2; }
            private set
            {
                if (ChangeAndNotify(ref _voltageCore2, value))
                {
                    OnNamedPropertyChanged("IsVoltageCore2Valid");
                    OnNamedPropertyChanged("HasValidVoltages");
                    OnNamedPropertyChanged("HasValidInformation");
                }
            }
        }

        public bool IsVoltageMinus12Valid
        {
            get { return VoltageMinus12.HasValue; }
        }

        public float? VoltageMinus12
        {
            get { return _voltageMinus12; }
            private set
            {
                if (ChangeAndNotify(ref _voltageMinus12, value))
                {
                    OnNamedPropertyChanged("IsVoltageMinus12Valid");
                    OnNamedPropertyChanged("HasValidVoltages");
                    OnNamedPropertyChanged("HasValidInformation");
                }
            }
        }

        public bool IsVoltageMinus5Valid
        {
            get { return VoltageMinus5.HasValue; }
        }

        public float? VoltageMinus5
        {
            get { return _voltageMinus5; }
            private set
            {
                if (ChangeAndNotify(ref _voltageMinus5, value))
                {
                    OnNamedPropertyChanged("IsVoltageMinus5Valid");
                    OnNamedPropertyChanged("HasValidVoltages");
                    OnNamedPropertyChanged("HasValidInformation");
                }
            }
        }

        public bool IsVoltagePlus12Valid
        {
            get { return VoltagePlus12.HasValue; }
        }

        public float? VoltagePlus12
        {
            get { return _voltagePlus12; }
            private set
            {
                if (ChangeAndNotify(ref _voltagePlus12, value))
                {
                    OnNamedPropertyChanged("IsVoltagePlus12Valid");
                    OnNamedPropertyChanged("HasValidVoltages");
                    OnNamedPropertyChanged("HasValidInformation");
                }
            }
        }

        public bool IsVoltagePlus5Valid
        {
            get { return VoltagePlus5.HasValue; }
        }

        public float? VoltagePlus5
        {
            get { return _voltagePlus5; }
            private set
            {
                if (ChangeAndNotify(ref _voltagePlus5, value))
                {
                    OnNamedPropertyChanged("IsVoltagePlus5Valid");
                    OnNamedPropertyChanged("HasValidVoltages");
                    OnNamedPropertyChanged("HasValidInformation");
                }
            }
        }

        public bool IsVoltagePlus3_3Valid
        {
            get { return VoltagePlus3_3.HasValue; }
        }

        public float? VoltagePlus3_3
        {
            get { return _voltagePlus33; }
            private set
            {
                if (ChangeAndNotify(ref _voltagePlus33, value))
                {
                    OnNamedPropertyChanged("IsVoltagePlus3_3Valid");
                    OnNamedPropertyChanged("HasValidVoltages");
                    OnNamedPropertyChanged("HasValidInformation");
                }
            }
        }

        public bool IsVoltageVTTValid
        {
            get { return VoltageVTT.HasValue; }
        }

        public float? VoltageVTT
        {
            get { return _voltageVtt; }
            private set
            {
                if (ChangeAndNotify(ref _voltageVtt, value))
                {
                    OnNamedPropertyChanged("IsVoltageVTTValid");
                    OnNamedPropertyChanged("HasValidVoltages");
                    OnNamedPropertyChanged("HasValidInformation");
                }
            }
        }

        #endregion Voltage Information

        /// <summary>
        /// Pushes each fresh reading through the private setters, so only readings that changed
        /// notify. Core temperatures are copied into the existing children one by one.
        /// </summary>
        public override void OnDiagnosticsUpdated(Model.SystemDiagnostics newDiagnostics)
        {
            SbcTemperature = newDiagnostics.Hardware.Machine.SbcTemperature;

            // The loop bound comes from the new array, but the index goes into the list sized at
            // construction, so the new array must have no more entries than that list.
            for (var i = 0; i < newDiagnostics.Hardware.Machine.ProcessorCoreTemperatures.Length; i++)
            {
                // Setting a child's Temperature notifies only that child; the page-level flags are
                // raised after the loop.
                ProcessorTemperatures[i].Temperature = newDiagnostics.Hardware.Machine.ProcessorCoreTemperatures[i];
            }

            Voltage3VSB = newDiagnostics.Hardware.Machine.Voltage3VSB;
            VoltageAVCC = newDiagnostics.Hardware.Machine.VoltageAVCC;
            VoltageBattery = newDiagnostics.Hardware.Machine.VoltageBattery;
            VoltageCore1 = newDiagnostics.Hardware.Machine.VoltageCore1;
            VoltageCore2 = newDiagnostics.Hardware.Machine.VoltageCore2;
            VoltageMinus12 = newDiagnostics.Hardware.Machine.VoltageMinus12;
            VoltageMinus5 = newDiagnostics.Hardware.Machine.VoltageMinus5;
            VoltagePlus12 = newDiagnostics.Hardware.Machine.VoltagePlus12;
            VoltagePlus5 = newDiagnostics.Hardware.Machine.VoltagePlus5;
            VoltagePlus3_3 = newDiagnostics.Hardware.Machine.VoltagePlus3_3;
            VoltageVTT = newDiagnostics.Hardware.Machine.VoltageVTT;

            // Raised every time, because core temperature changes do not reach the parent's flags
            // on their own and the SBC setter raises them only when its own value changed.
            OnNamedPropertyChanged("HasValidTemperatures");
            OnNamedPropertyChanged("HasValidInformation");
        }

        /// <summary>
        /// One row per processor core. It carries its own validation rule and is registered with
        /// the parent as a validated child.
        /// </summary>
        public sealed class ProcessorTemperatureViewModel : ValidatableViewModel
        {
            private float _temperature;
            /// <summary>
            /// Set from the constructor argument and read nowhere in the shown code.
            /// </summary>
            private readonly HostMachinePageViewModel _parent;

            public ProcessorTemperatureViewModel(HostMachinePageViewModel parent, int index, float value)
            {
                _parent = parent;
                // Turns the zero-based loop index into a one-based number for display: index 0
                // becomes 1.
                DisplayIndex = index + 1;
                _temperature = value;
            }

            public int DisplayIndex { get; }

            public float Temperature
            {
                get { return _temperature; }
                // Notifies only this property; the parent's aggregate flags are refreshed by
                // OnDiagnosticsUpdated.
                set { ChangeAndNotify(ref _temperature, value); }
            }

            protected override void SetupValidationRulesOverride()
            {
                // Cores are checked against the CPU_TEMPERATURE limits under the "default" key,
                // not against the chassis and motherboard limits used for the other readings.
                AddValidatedHardwareField("Temperature", CpuParameter.CPU_TEMPERATURE, "default", () => Temperature);
            }
        }

        /// <summary>
        /// Registers each reading under a string key equal to its property name, and the group
        /// calls below refer to those same keys, so renaming a property means changing its key here
        /// too.
        /// </summary>
        protected override void SetupValidationRulesOverride()
        {
            // The SBC temperature uses the TEMP_SBC chassis limit, resolved from the stored
            // backplane and motherboard information.
            AddValidatedHardwareField("SbcTemperature", ChassisParameter.TEMP_SBC, _backplaneInformation, _motherboardInformation, () => SbcTemperature);
            // The SBC reading goes first into the "Temperatures" group, followed by every core
            // child.
            AddToGroup("Temperatures", "SbcTemperature");

            for (var i = 0; i < ProcessorTemperatures.Count; i++)
            {
                // The child key is the list name plus the zero-based index, for example
                // "ProcessorTemperatures0" and "ProcessorTemperatures1". The same string is built
                // again for the group, so the two format calls must stay identical.
                AddValidatedChild(String.Format("{0}{1}", nameof(ProcessorTemperatures), i), ProcessorTemperatures[i]);
                AddToGroup("Temperatures", String.Format("{0}{1}", nameof(ProcessorTemperatures), i));
            }

            // Every voltage is checked against its own ChassisParameter limit, using the same
            // stored backplane and motherboard information as the SBC temperature.
            AddValidatedHardwareField("Voltage3VSB", ChassisParameter.VOLTAGE_3VSB, _backplaneInformation, _motherboardInformation, () => Voltage3VSB);
            AddValidatedHardwareField("VoltageAVCC", ChassisParameter.VOLTAGE_AVCC, _backplaneInformation, _motherboardInformation, () => VoltageAVCC);
            AddValidatedHardwareField("VoltageBattery", ChassisParameter.VOLTAGE_BATTERY, _backplaneInformation, _motherboardInformation, () => VoltageBattery);
            AddValidatedHardwareField("VoltageCore1", ChassisParameter.VOLTAGE_CORE_1, _backplaneInformation, _motherboardInformation, () => VoltageCore1);
            AddValidatedHardwareField("VoltageCore2", ChassisParameter.VOLTAGE_CORE_2, _backplaneInformation, _motherboardInformation, () => VoltageCore2);
            AddValidatedHardwareField("VoltageMinus12", ChassisParameter.VOLTAGE_MINUS12, _backplaneInformation, _motherboardInformation, () => VoltageMinus12);
            AddValidatedHardwareField("VoltageMinus5", ChassisParameter.VOLTAGE_MINUS5, _backplaneInformation, _motherboardInformation, () => VoltageMinus5);
            AddValidatedHardwareField("VoltagePlus12", ChassisParameter.VOLTAGE_PLUS12, _backplaneInformation, _motherboardInformation, () => VoltagePlus12);
            AddValidatedHardwareField("VoltagePlus5", ChassisParameter.VOLTAGE_PLUS5, _backplaneInformation, _motherboardInformation, () => VoltagePlus5);
            AddValidatedHardwareField("VoltagePlus3_3", ChassisParameter.VOLTAGE_PLUS3_3, _backplaneInformation, _motherboardInformation, () => VoltagePlus3_3);
            AddValidatedHardwareField("VoltageVTT", ChassisParameter.VOLTAGE_VTT, _backplaneInformation, _motherboardInformation, () => VoltageVTT);

            // All eleven voltage keys are placed in one group in a single call; the names must
            // match the keys registered above.
            AddToGroup("Voltages",
                "Voltage3VSB", "VoltageAVCC",
                "VoltageBattery", "VoltageCore1", "VoltageCore2",
                "VoltageMinus12", "VoltageMinus5", "VoltagePlus12",
                "VoltagePlus5", "VoltagePlus3_3", "VoltageVTT");
        }
    }
}
