using System;
using System.Collections.Generic;
using System.Linq;
using Diagnostics.Shared.Commands;
using Diagnostics.Shared.Services;
using Diagnostics.Shared.Validation;
using Diagnostics.Shared.Validation.Rules;
using Diagnostics.Shared.ViewModel;

namespace Diagnostics.ViewModels
{
    /// <summary>
    /// Represents the view model for the settings system.
    /// </summary>
    public sealed class SettingsViewModel : ViewModel
    {
        private readonly MainWindowViewModel _mainWindowViewModel;
        private readonly ISettingsService _settingsService;

        /// <summary>
        /// Dirty flag that gates the Save command. It is set by any edit and cleared only after a
        /// successful save.
        /// </summary>
        private bool _hasChanges;

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsViewModel"/> class.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="settingsService"/> is null.</exception>
        public SettingsViewModel(MainWindowViewModel mainWindowViewModel, ISettingsService settingsService)
        {
            if (mainWindowViewModel == null)
            {
                throw new ArgumentNullException(nameof(mainWindowViewModel));
            }

            if (settingsService == null)
            {
                throw new ArgumentNullException(nameof(settingsService));
            }

            _mainWindowViewModel = mainWindowViewModel;
            _settingsService = settingsService;

            SaveSettingsCommand = new RelayCommand(SaveSettingsCommandExecute, SaveSettingsCanExecute);
            // Restore has no can-execute check, so it is always available, even when nothing has
            // changed.
            RestoreDefaultsCommand = new RelayCommand(RestoreDefaultsCommandExecute);

            // The backing field is set directly so that loading the stored value does not mark the
            // settings as changed.
            _refreshDelay = settingsService.GetRefreshDelay();

            // Keys are category names from DetermineCategory. Each list keeps the order in which
            // the service's map yields its rules.
            ValidationOptions = new Dictionary<string, List<ValidationOptionViewModel>>();

            // Convert from the validation results map to our view-model based representation.
            foreach (KeyValuePair<ValidationRule, ValidationResultTemplate> kv in settingsService.GetValidationRuleBase().ValidationResultsMap)
            {
                // ignore "none" rule
                if (kv.Key != ValidationRule.None)
                {
                    var newOption = new ValidationOptionViewModel(this, kv.Key, kv.Value);

                    // The first rule seen for a category creates that category's list, and later
                    // rules append to it.
                    if (ValidationOptions.ContainsKey(newOption.RuleCategory))
                    {
                        ValidationOptions[newOption.RuleCategory].Add(newOption);
                    }
                    else
                    {
                        ValidationOptions.Add(newOption.RuleCategory, new List<ValidationOptionViewModel>(new[] {newOption}));
                    }
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="RelayCommand"/> that saves the settings.
        /// </summary>
        public RelayCommand SaveSettingsCommand { get; }

        /// <summary>
        /// Gets the <see cref="RelayCommand"/> that restores the default settings.
        /// </summary>
        public RelayCommand RestoreDefaultsCommand { get; }

        #region Backing Fields
        private TimeSpan _refreshDelay;
        #endregion
        
        /// <summary>
        /// Gets or sets the amount of time to delay between refreshing the screen.
        /// </summary>
        public TimeSpan RefreshDelay
        {
            get { return _refreshDelay; }
            set
            {
                if (ChangeAndNotify(ref _refreshDelay, value))
                {
                    // Any real change of the delay enables Save, and the seconds view is notified
                    // because it is derived from this value.
                    ChangesMade();
                    OnNamedPropertyChanged(nameof(RefreshDelaySeconds));
                }
            }
        }

        /// <summary>
        /// Gets a collection of categories that validation options fall into, and the respective options themselves.
        /// </summary>
        public Dictionary<string, List<ValidationOptionViewModel>> ValidationOptions { get; }

        /// <summary>
        /// Gets or sets the <see cref="RefreshDelay"/> as the number of seconds.
        /// </summary>
        public double RefreshDelaySeconds
        {
            // The value is stored as a TimeSpan and shown as seconds. For example, 2.5 maps to
            // 00:00:02.5.
            get { return RefreshDelay.TotalSeconds; }
            set { RefreshDelay = TimeSpan.FromSeconds(value); }
        }

        /// <summary>
        /// Tells the view model that changes have been made.
        /// </summary>
        public void ChangesMade()
        {
            _hasChanges = true;
            // The Save button re-queries its can-execute state, which is now true.
            SaveSettingsCommand.RaiseCanExecuteChangedEvent();
        }

        private void SaveSettingsCommandExecute(object param)
        {
            // Hypothetically, whilst this is running, the user could just save again and call us in parallel,
            // but that's quite unlikely and if they really want to game the system, they could edit the config
            // file directly.

            // The changes made are applied immediately, in lieu of a preview mode.
            _settingsService.SetRefreshDelay(_refreshDelay);

            // The whole rule database is rebuilt from every option in every category, so the saved
            // set contains exactly the options shown, without the None rule.
            var newRuleDatabase = new ValidationRuleDatabase();
            newRuleDatabase.Rules.AddRange(ValidationOptions.SelectMany(kv => kv.Value).Select(option => new ValidationResultTemplate(option.Rule, option.Status, option.Message, option.IsEnabled)));

            var newValidationRuleBase = new ValidationRuleBase(newRuleDatabase);

            // The new rules are persisted first and then applied to the live diagnostics and
            // snapshot comparer. Each is revalidated after its database is replaced so that the
            // views show the new results. Either one may be absent.
            _settingsService.SetValidationRuleBase(newValidationRuleBase);
            _mainWindowViewModel.CurrentDiagnostics?.SetRuleDatabase(newValidationRuleBase);

            _mainWindowViewModel.CurrentDiagnostics?.Revalidate();

            _mainWindowViewModel.SnapshotComparer?.SetRuleDatabase(newValidationRuleBase);
            _mainWindowViewModel.SnapshotComparer?.Revalidate();

            // Unmark self as dirty
            _hasChanges = false;
            // The command is notified again so that Save disables until the next edit.
            SaveSettingsCommand.RaiseCanExecuteChangedEvent();
        }

        private bool SaveSettingsCanExecute(object param)
        {
            return _hasChanges;
        }

        private void RestoreDefaultsCommandExecute(object o)
        {
            // Only IsEnabled and Status are reset from the defaults, and Message is left
            // untouched. Default rules with no matching option are skipped.
            ValidationRuleBase defaultRuleBase = ValidationRuleBase.CreateDefaults();

            foreach (KeyValuePair<ValidationRule, ValidationResultTemplate> kv in defaultRuleBase.ValidationResultsMap)
            {
                // find the validation option which maps to this rule...
                ValidationOptionViewModel option = ValidationOptions.SelectMany(options => options.Value)
                    .FirstOrDefault(vovm => vovm.Rule == kv.Key);

                if (option != null)
                {
                    // These setters each call ChangesMade and refresh the demo result as they run.
                    option.IsEnabled = kv.Value.IsEnabled;
                    option.Status = kv.Value.Status;
                }
            }

            // Restoring only edits the options in memory. Nothing is persisted until Save is
            // executed.
            ChangesMade();
        }

        /// <summary>
        /// Represents a view model for a validation option.
        /// </summary>
        public sealed class ValidationOptionViewModel : ViewModel
        {
            private readonly SettingsViewModel _parent;

            private ValidationStatus _status;
            private bool _isEnabled;
            private ValidationResult _resultDemo;

            /// <summary>
            /// Initializes a new instance of the <see cref="ValidationOptionViewModel"/> class.
            /// </summary>
            /// <param name="parent">This validation option's parent settings view model.</param>
            /// <param name="rule">This validation option's rule descriptor.</param>
            /// <param name="template">This validation option's preview result descriptor.</param>
            public ValidationOptionViewModel(SettingsViewModel parent, ValidationRule rule, ValidationResultTemplate template)
            {
                // The parent is kept so that edits to this option can mark the whole settings page
                // as changed.
                _parent = parent;

                Rule = rule;
                RuleCategory = DetermineCategory();

                // The initial demo comes from the template. Later edits rebuild it from Status and
                // Message.
                _resultDemo = template.CreateValidationResult();

                // Every ValidationStatus value is offered, None included.
                ValidStatuses = Enum.GetValues(typeof(ValidationStatus)).OfType<ValidationStatus>().ToList();

                Message = template.Message;
                // The fields are set directly so that building the option does not trigger
                // ChangesMade on the parent.
                _status = template.Status;
                _isEnabled = template.IsEnabled;
            }

            /// <summary>
            /// Gets a list of the status options that this validation option can take.
            /// </summary>
            public List<ValidationStatus> ValidStatuses { get; }

            /// <summary>
            /// Gets the type of rule.
            /// </summary>
            public ValidationRule Rule { get; }

            /// <summary>
            /// Gets the category of rule.
            /// </summary>
            public string RuleCategory { get; }

            /// <summary>
            /// Gets or sets whether this validation option is enabled.
            /// </summary>
            public bool IsEnabled
            {
                get { return _isEnabled; }
                set
                {
                    // Unlike ChangeAndNotify, this always notifies and marks the settings dirty,
                    // even when the value is unchanged.
                    _isEnabled = value;
                    OnPropertyChanged();

                    _parent.ChangesMade();

                    if (_isEnabled)
                    {
                        ResultDemo = new ValidationResult(Status, Message);
                    }
                    else
                    {
                        // A disabled rule shows as a None result, whatever its configured status.
                        ResultDemo = new ValidationResult(ValidationStatus.None);
                    }
                }
            }

            /// <summary>
            /// The message that this validation option shows.
            /// </summary>
            public string Message { get; }

            /// <summary>
            /// Gets or sets the status that this validation option has when the rule is hit.
            /// </summary>
            public ValidationStatus Status
            {
                get { return _status; }
                set
                {
                    _status = value;
                    OnPropertyChanged();

                    // The demo is rebuilt from the new status; a disabled option still shows None,
                    // as IsEnabled shows it.
                    ResultDemo = _isEnabled ? new ValidationResult(Status, Message) : new ValidationResult(ValidationStatus.None);
                    _parent.ChangesMade();
                }
            }

            /// <summary>
            /// Gets or sets the <see cref="ValidationResult"/> that can be shown to demonstrate what this 
            /// validation option looks like.
            /// </summary>
            public ValidationResult ResultDemo
            {
                get { return _resultDemo; }
                set { ChangeAndNotify(ref _resultDemo, value); }
            }

            /// <summary>
            /// Maps each rule to the heading it is grouped under in the settings view. Any rule not
            /// listed falls into "Other".
            /// </summary>
            private string DetermineCategory()
            {
                switch (Rule)
                {
                    case ValidationRule.SystemCpuType:
                        return "System";
                    case ValidationRule.VideoWall:
                        return "Video Wall";
                    case ValidationRule.VideoProcessor:
                    case ValidationRule.VideoMemory:
                    case ValidationRule.RamSlot:
                    case ValidationRule.SystemDiskSpaceAvailable:
                        return "Snapshot Comparison";
                    case ValidationRule.ChassisCpuDevice:
                    case ValidationRule.ChassisCpuTemperature:
                    case ValidationRule.ChassisRamSlotFailure:
                    case ValidationRule.ChassisRamTemperature:
                    case ValidationRule.ChassisPartNumber:
                    case ValidationRule.ChassisSerialNumber:
                    case ValidationRule.ChassisUid:
                    case ValidationRule.ChassisTemperature:
                    case ValidationRule.ChassisForcedAirTemperature:
                    case ValidationRule.ChassisFanStatus:
                        return "Chassis";
                    case ValidationRule.ChassisPsuDetected:
                    case ValidationRule.ChassisPsuFailure:
                    case ValidationRule.ChassisPsuFanFailure:
                    case ValidationRule.ChassisPsuTemperature:
                    case ValidationRule.ChassisPsuPartNumber:
                    case ValidationRule.ChassisPsuSerialNumber:
                        return "Chassis PSU";
                    case ValidationRule.OutputDevicesFailed:
                    case ValidationRule.OutputDevicesDegraded:
                        return "Output Overview";
                    case ValidationRule.OutputDeviceStatus:
                    case ValidationRule.OutputDeviceTemperature:
                    case ValidationRule.OutputDeviceSignal:
                        return "Output Device";
                    case ValidationRule.OutputScreenStatus:
                    case ValidationRule.OutputScreenTileColumn:
                    case ValidationRule.OutputScreenTileRow:
                    case ValidationRule.OutputScreenTileUniqueId:
                    case ValidationRule.OutputScreenVirtualResolution:
                    case ValidationRule.OutputScreenXRes:
                    case ValidationRule.OutputScreenYRes:
                    case ValidationRule.OutputScreenHActive:
                    case ValidationRule.OutputScreenHBackPorch:
                    case ValidationRule.OutputScreenHFrontPorch:
                    case ValidationRule.OutputScreenHsyncPolarity:
                    case ValidationRule.OutputScreenHsyncWidth:
                    case ValidationRule.OutputScreenVActive:
                    case ValidationRule.OutputScreenVBackPorch:
                    case ValidationRule.OutputScreenVFrontPorch:
                    case ValidationRule.OutputScreenVsyncPolarity:
                    case ValidationRule.OutputScreenVsyncWidth:
                    case ValidationRule.OutputScreenRefreshRate:
                        return "Output Screen";
                    case ValidationRule.InputSourceDetected:
                    case ValidationRule.InputSourceSignal:
                    case ValidationRule.InputSourceHActive:
                    case ValidationRule.ProcessInputDevicesFailed:
                    case ValidationRule.ProcessInputDevicesDegraded:
                        return "Input Device";
                    case ValidationRule.CaptureCardLoss:
                    case ValidationRule.CaptureCardTemperature:
                    case ValidationRule.CaptureCardFanFail:
                    case ValidationRule.CaptureCardPlx:
                    case ValidationRule.CaptureCardPort:
                    case ValidationRule.CaptureCardMemory:
                    case ValidationRule.CaptureCardState:
                    case ValidationRule.CaptureCardSdiStatus:
                    case ValidationRule.CaptureCardFirmware:
                    case ValidationRule.CaptureCardDriver:
                    case ValidationRule.CaptureCardChassisBay:
                    case ValidationRule.CaptureCardChassisSlot:
                        return "Input Capture";
                    case ValidationRule.InputChannelSignal:
                    case ValidationRule.InputChannelResolution:
                    case ValidationRule.InputChannelBandwidth:
                    case ValidationRule.InputChannelAudio:
                        return "Input Channel";
                    case ValidationRule.ProcessSqxDevicesFailed:
                    case ValidationRule.ProcessSqxDevicesDegraded:
                    case ValidationRule.SqxCardUsable:
                    case ValidationRule.SqxCardOverheated:
                    case ValidationRule.SqxCardFirmware:
                    case ValidationRule.SqxCardLowFps:
                        return "SQX Device";
                    case ValidationRule.Processor:
                    case ValidationRule.ProecessGraphicsMemory:
                        return "Processor";
                    default:
                        return "Other";
                }
            }
        }
    }

}
