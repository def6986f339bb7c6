 using System;
 using System.Collections.ObjectModel;
 using System.Linq;
 using SDK.Shared.Rgb;
 using Diagnostics.Inspectors.CaptureCards;
 using Diagnostics.Inspectors.Shared;
 using Diagnostics.Model;
 using Diagnostics.Resources;
 using Diagnostics.ViewModels.Components;
 using Diagnostics.ViewModels.Utilities;
 using Diagnostics.Shared.Navigation;
 using Diagnostics.Shared.Validation;
 using Diagnostics.Shared.Validation.Rules;
 using Diagnostics.Shared.ViewModel;
 
 namespace Diagnostics.ViewModels.Pages
 {
     /// <summary>
     /// Represents the logic behind operations and controls of a view that
     /// displays information about a specific input on a <see cref="CaptureCardPageViewModel"/>.
     /// </summary>
     public sealed class CaptureCardInputInformationPageViewModel : DiagnosticsPageViewModel
     {
         /// <summary>
         /// The capture card page that this input belongs to.
         /// </summary>
         private readonly CaptureCardInformationPageViewModel _parentPage;
 
         /// <summary>
         /// The current signal type within the input.
         /// </summary>
         private SignalType _rawSignalType;
 
         /// <summary>
         /// The current display mode the signal is set to.
         /// </summary>
         private DisplayMode _signalMode;
 
         /// <summary>
         /// Indicates whether or not HDCP is supported on the input.
         /// </summary>
         private bool? _isHdcpSupported;
 
         /// <summary>
         /// Indicates if HDCP is enabled on the input.
         /// </summary>
         private bool? _isHdcpEnabled;
 
         /// <summary>
         /// Indicates if gateware is running on the input.
         /// </summary>
         private bool? _isFirmwareRunning;
 
         /// <summary>
         /// The Firmware state of the input.
         /// </summary>
         private FirmwareStates _rawFirmwareState;
 
         /// <summary>
         /// Indicates whether or not the EDID should be known given the current signal within the input.
         /// </summary>
         private bool _shouldHaveEdid;
 
         /// <summary>
         /// The EDID of a monitor attached to the input if there is one.
         /// </summary>
         private DisplayEdidViewModel _edid;
 
         /// <summary>
         /// Creates a new viewmodel to display information about a capture card input.
         /// </summary>
         /// <param name="inputDiagnostics">The input's diagnostics to pull information from.</param>
         public CaptureCardInputInformationPageViewModel(CaptureCardInformationPageViewModel parentPage, InputDiagnostics inputDiagnostics)
         {
             // Both arguments are required: the parent supplies the chassis and slot used to find
             // this input again on refresh, and the diagnostics seed every field.
             if (parentPage == null) { throw new ArgumentNullException("parentPage"); }
             if (inputDiagnostics == null) { throw new ArgumentNullException("inputDiagnostics"); }
 
             _parentPage = parentPage;
             Index = inputDiagnostics.Index;
             _rawSignalType = inputDiagnostics.SignalType;
             _signalMode = inputDiagnostics.CurrentSignal;
             _shouldHaveEdid = inputDiagnostics.ShouldHaveEdid;
             // A missing EDID stays null rather than an empty viewmodel, because validation setup
             // chooses between a field rule and a child rule by testing Edid for null.
             _edid = (inputDiagnostics.Edid == null ? null : new DisplayEdidViewModel(inputDiagnostics.Edid));
             _isHdcpSupported = inputDiagnostics.IsHdcpSupported;
             _isHdcpEnabled = inputDiagnostics.IsHdcpEnabled;
             _isFirmwareRunning = inputDiagnostics.IsFirmwareRunning;
             _rawFirmwareState = inputDiagnostics.FirmwareState;
             // Channels are built here; later updates change them in place and only add to them.
             Channels = new ObservableCollection<CaptureCardInputChannelViewModel>(
                 inputDiagnostics.CaptureChannels.Select((channel) =>
                 {
                     return new CaptureCardInputChannelViewModel(this, channel);
                 }));
             // History entries are copied in the order the diagnostics give them; the validation
             // rules treat the first entry as the most recent signal.
             SignalHistory = new ObservableCollection<CaptureCardInputHistoryEntryViewModel>(
                 inputDiagnostics.SignalHistory.Select((history) =>
                 {
                     return new CaptureCardInputHistoryEntryViewModel(history);
                 }));
         }
 
         /// <summary>
         /// Indicates whether or not the view model has valid information being represented.
         /// </summary>
         public override bool HasValidInformation
         {
             // Always true, so an input page is shown even when it has no signal or no channels.
             get { return true; }
         }
 
         /// <summary>
         /// Gets the capture card page that this input belongs to.
         /// </summary>
         public override INavigatableViewModel Parent
         {
             get { return _parentPage; }
         }
 
         /// <summary>
         /// Defines how the page should be titled within the naviation list.
         /// </summary>
         public override string NavigationName
         {
             // Uses the one-based index, so the input with Index 0 is listed as "Input 1".
             get { return String.Format("Input {0}", DisplayedIndex); }
         }
 
         /// <summary>
         /// Defines a smaller subheading to be seen with the main heading on navigation list.
         /// </summary>
         public override string NavigationSubheading
         {
             get { return String.Format("({0})", SignalType); }
         }
 
         /// <summary>
         /// The zero-based index of the input that this viewmodel represents.
         /// </summary>
         public int Index { get; }
 
         /// <summary>
         /// Gets the index of the capture card's current input.
         /// </summary>
         public int DisplayedIndex
         {
             get { return (Index + 1); }
         }
 
         /// <summary>
         /// Indicates whether or not the input has a signal.
         /// </summary>
         public bool HasSignal
         {
             // Any signal type other than None counts as a signal, including application-specific
             // types.
             get { return (RawSignalType != SDK.Shared.Rgb.SignalType.None); }
         }
 
         /// <summary>
         /// Indicates the current signal type being seen by the input.
         /// RawSignalType corresponds to an instance of the SignalType enum from the SDK.
         /// </summary>
         public SignalType RawSignalType
         {
             get { return _rawSignalType; }
             private set
             {
                 // The dependent display properties are raised only when the raw value really
                 // changed, which avoids redundant refreshes of the navigation list.
                 if (ChangeAndNotify(ref _rawSignalType, value))
                 {
                     OnNamedPropertyChanged(nameof(NavigationSubheading));
                     OnNamedPropertyChanged(nameof(SignalType));
                     OnNamedPropertyChanged(nameof(HasSignal));
                 }
             }
         }
 
         /// <summary>
         /// Human friendly string representing the current signal type being seen by the input.
         /// </summary>
         public string SignalType
         {
             get { return LanguageHelpers.ToHumanString(RawSignalType); }
         }
 
         /// <summary>
         /// The signal's mode that is being seen by the input.
         /// </summary>
         public DisplayMode SignalMode
         {
             get { return _signalMode; }
             private set { ChangeAndNotify(ref _signalMode, value); }
         }
 
         /// <summary>
         /// Indicates whether or not HDCP is supported over wire attached to the input.
         /// </summary>
         public bool? IsHdcpSupported
         {
             get { return _isHdcpSupported; }
             private set { ChangeAndNotify(ref _isHdcpSupported, value); }
         }
 
         /// <summary>
         /// Indicates if the device will negotiate HDCP during the next link initialization.
         /// </summary>
         public bool? IsHdcpEnabled
         {
             get { return _isHdcpEnabled; }
             private set { ChangeAndNotify(ref _isHdcpEnabled, value); }
         }
 
         /// <summary>
         /// Indicates if gateware is running on the capturecard's input. True means that it is running.
         /// False means that it is not. Null means unknown.
         /// </summary>
         public bool? IsFirmwareRunning
         {
             get { return _isFirmwareRunning; }
             private set { ChangeAndNotify(ref _isFirmwareRunning, value); }
         }
 
         /// <summary>
         /// Indicates the state of the capture card input's gateware. RawFirmwareState corresponds to an
         /// instance of the Firmwarestates enum. This is a state read from the hardware and reported to Diagnostics.
         /// </summary>
         public FirmwareStates RawFirmwareState
         {
             get { return _rawFirmwareState; }
             private set
             {
                 // FirmwareState is derived from this value and has no setter, so it has to be
                 // raised here or bound text would go stale.
                 if (ChangeAndNotify(ref _rawFirmwareState, value))
                 {
                     OnNamedPropertyChanged(nameof(FirmwareState));
                 }
             }
         }
         
         /// <summary>
         /// Human friendly description of the state of the gateware on the capture card input. 
         /// </summary>
         public string FirmwareState
         {
             get { return LanguageHelpers.ToHumanString(RawFirmwareState); }
         }
 
         /// <summary>
         /// Indicates whether or not the EDID should be known given the current signal within the input.
         /// </summary>
         public bool ShouldHaveEdid
         {
             get { return _shouldHaveEdid; }
             private set { ChangeAndNotify(ref _shouldHaveEdid, value); }
         }
 
         /// <summary>
         /// The EDID of any attached monitor to the input, if there is one.
         /// </summary>
         public DisplayEdidViewModel Edid
         {
             get { return _edid;  }
             private set { ChangeAndNotify(ref _edid, value); }
         }
 
         /// <summary>
         /// The channels being captured by this input.
         /// </summary>
         public ObservableCollection<CaptureCardInputChannelViewModel> Channels
         {
             get;
         }
 
         /// <summary>
         /// The list of records about the previous signals monitored by the input.
         /// </summary>
         public ObservableCollection<CaptureCardInputHistoryEntryViewModel> SignalHistory
         {
             get;
         }
 
         /// <summary>
         /// Updates the viewmodel with new diagnostic information from the diagnostics engine.
         /// </summary>
         public override void OnDiagnosticsUpdated(SystemDiagnostics newDiagnostics)
         {
             // The card is looked up again by chassis and slot on each refresh, so a card that has
             // vanished yields null and the update is skipped.
             CaptureCardDiagnostics card = newDiagnostics.DeviceTree.FindCard<CaptureCardDiagnostics>(_parentPage.ChassisIndex, _parentPage.SlotIndex);
             // Inputs are matched by Index rather than by position, so a reordered input list
             // still updates the right page.
             InputDiagnostics input = card?.Inputs.FirstOrDefault((i) => i.Index == Index);
 
             if (input != null)
                 OnDiagnosticsUpdated(input);
         }
 
         /// <summary>
         /// Logic to assign validation rules to the different properties of the viewmodel.
         /// </summary>
         protected override void SetupValidationRulesOverride()
         {
             AddValidatedField("HasSignal");
             AddValidatedField(nameof(SignalType), () => 
             {
                     // Only a present signal that is not application specific is okay; no signal
                     // and application-specific signals both report the special-signal rule.
                     return (HasSignal == true ? (RawSignalType != SDK.Shared.Rgb.SignalType.Application_Specific ? CreateResultForRule(ValidationRule.CaptureCardSignalOkay)
                     : CreateResultForRule(ValidationRule.CaptureCardSpecialSignal)) : CreateResultForRule(ValidationRule.CaptureCardSpecialSignal));
             });
             AddValidatedField(nameof(SignalMode), () =>
                 {
                     // When there is a signal and an EDID, the mode is okay if at least one
                     // supported mode equals it within a tolerance of 0.5; otherwise the empty
                     // EDID rule applies. Without a signal or without an EDID the mode is treated
                     // as okay.
                     return ((HasSignal == true) && (Edid != null) ? (Edid.SupportedModes.All((mode) => { return !mode.Equals(SignalMode, 0.5f); }) == false) ? 
                     CreateResultForRule(ValidationRule.CaptureCardSignalOkay) : CreateResultForRule(ValidationRule.CaptureCardEmptyEdid) : CreateResultForRule(ValidationRule.CaptureCardSignalOkay));
                 });
             // Groups the three signal fields so they are reported together under the current
             // signal heading.
             AddToGroup("CurrentSignal", new string[] { "HasSignal", nameof(SignalType), nameof(SignalMode) });
 
             AddValidatedField(nameof(IsHdcpSupported), () =>
             {
                 if (IsHdcpSupported == null)
                 {
                     return CreateResultForRule(ValidationRule.CaptureCardNullHdcpSupported);
                 }
                 else
                 {
                     return CreateResultForRule(ValidationRule.CaptureCardSignalOkay);
                 }
             });
 
             AddValidatedField(nameof(IsHdcpEnabled), () =>
             {
                 if (IsHdcpEnabled == null)
                 {
                     return CreateResultForRule(ValidationRule.CaptureCardNullHdcpEnabled);
                 }
                 else
                 {
                     return CreateResultForRule(ValidationRule.CaptureCardSignalOkay);
                 }
             });
 
             AddValidatedField(nameof(IsFirmwareRunning), () =>
             {
                 if (IsFirmwareRunning == null)
                 {
                     return CreateResultForRule(ValidationRule.CaptureCardNullIsFirmwareRunning);
                 }
                 else if (IsFirmwareRunning == false)
                 {
                     return CreateResultForRule(ValidationRule.CaptureCardFirmwareNotRunning);
                 }
                 else
                 {
                     return CreateResultForRule(ValidationRule.CaptureCardSignalOkay);
                 }
             });
 
             AddValidatedField(nameof(FirmwareState), () =>
             {
                 // Only the Idle state is okay; every other firmware state, including states that
                 // sound healthy, reports not idle.
                 if (RawFirmwareState == FirmwareStates.Idle)
                 {
                     return CreateResultForRule(ValidationRule.CaptureCardSignalOkay);
                 }
                 else
                 {
                     return CreateResultForRule(ValidationRule.CaptureCardFirmwareNotIdle);
                 }
             });
             AddToGroup("Diagnostics", new string[] { nameof(IsHdcpSupported), nameof(IsHdcpEnabled), nameof(IsFirmwareRunning), nameof(FirmwareState) });
 
             // Which rule Edid gets is decided once from the state at setup time;
             // OnDiagnosticsUpdated swaps it whenever the EDID appears or disappears later.
             if (Edid == null)
             {
                 AddValidatedField(nameof(Edid), () =>
                 {
                     // A missing EDID is an error only when the current signal says one should be
                     // known.
                     return (ShouldHaveEdid == false ? CreateResultForRule(ValidationRule.CaptureCardSignalOkay) : CreateResultForRule(ValidationRule.CaptureCardExpectedEdidNotFound));
                 });
             }
             else
             {
                 AddValidatedChild(nameof(Edid), Edid);
             }
 
             // An input with no channels gets a single failing rule instead of per-channel
             // children.
             if (Channels.Count == 0)
             {
                 AddValidatedField(nameof(Channels), () =>
                 {
                     return CreateResultForRule(ValidationRule.CaptureCardNoChannels);
                 });
             }
             else
             {
                 for (int i = 0; i < Channels.Count; i++)
                 {
                     // Each channel is registered under a key made of the collection name and its
                     // position, for example "Channels0", "Channels1".
                     AddValidatedChild(String.Format("{0}{1}", nameof(Channels), i), Channels[i]);
                     AddToGroup(nameof(Channels), String.Format("{0}{1}", nameof(Channels), i));
                 }
             }
 
             AddValidatedField(nameof(SignalHistory), () =>
             {
                 // The first entry is taken as the latest signal, so history is expected newest
                 // first.
                 CaptureCardInputHistoryEntryViewModel lastSignal = SignalHistory.FirstOrDefault();
                 // A live signal with an empty history is reported, while no signal with an empty
                 // history is okay.
                 if (HasSignal == true && lastSignal == null)
                 {
                     return CreateResultForRule(ValidationRule.CaptureCardNoDiagnosticHistory);
                 }
                 else if (SignalHistory.Any() && SignalHistory.First().Type == "No Signal")
                 {
                     return CreateResultForRule(ValidationRule.CaptureCardLatestHistoryIsStillNoSignal);
                 }
                 else
                 {
                     return CreateResultForRule(ValidationRule.CaptureCardSignalOkay);
                 }
             });
         }
 
         /// <summary>
         /// Updates the current state of the input using the latest diagnostics information from the DiagnosticsEngine.
         /// </summary>
         /// <param name="inputDiagnostics">The latest diagnostic information about the input.</param>
         private void OnDiagnosticsUpdated(InputDiagnostics inputDiagnostics)
         {
             RawSignalType = inputDiagnostics.SignalType;
             SignalMode = inputDiagnostics.CurrentSignal;
             ShouldHaveEdid = inputDiagnostics.ShouldHaveEdid;
 
             // The EDID can appear, change or disappear between updates; each case keeps the
             // registered validation entry in step with the object.
             if (inputDiagnostics.Edid != null)
             {
                 if (Edid != null)
                 {
                     // Updating in place keeps the existing child registration and any bindings to
                     // it.
                     Edid.OnDiagnosticsUpdated(inputDiagnostics.Edid);
                 }
                 else
                 {
                     // The old field rule has to be removed before the child is added under the
                     // same key, so that the key is never registered twice.
                     RemoveValidatable(nameof(Edid));
                     Edid = new DisplayEdidViewModel(inputDiagnostics.Edid);
                     AddValidatedChild(nameof(Edid), Edid);
                 }
             }
             else
             {
                 if (Edid != null)
                 {
                     // The child is removed before clearing so the null EDID gets the field rule
                     // back under the same key.
                     RemoveValidatable(nameof(Edid));
                     Edid = null;
                     AddValidatedField(nameof(Edid), () => (ShouldHaveEdid == false ? CreateResultForRule(ValidationRule.CaptureCardSignalOkay) : CreateResultForRule(ValidationRule.CaptureCardExpectedEdidNotFound)));
                 }
             }
             
 
             IsHdcpSupported = inputDiagnostics.IsHdcpSupported;
             IsHdcpEnabled = inputDiagnostics.IsHdcpEnabled;
             IsFirmwareRunning = inputDiagnostics.IsFirmwareRunning;
             RawFirmwareState = inputDiagnostics.FirmwareState;
             // Channels present at construction are updated in place; a channel beyond them is
             // added and validated as at setup, the first one in place of the no-channels rule.
             // Channels is never shrunk here.
             for (int i = 0; i < inputDiagnostics.CaptureChannels.Count; i++)
             {
                 if (i < Channels.Count)
                 {
                     Channels[i].OnDiagnosticsUpdated(inputDiagnostics.CaptureChannels[i]);
                     continue;
                 }
                 if (i == 0) { RemoveValidatable(nameof(Channels)); }
                 Channels.Add(new CaptureCardInputChannelViewModel(this, inputDiagnostics.CaptureChannels[i]));
                 AddValidatedChild(String.Format("{0}{1}", nameof(Channels), i), Channels[i]);
                 AddToGroup(nameof(Channels), String.Format("{0}{1}", nameof(Channels), i));
             }
             // History is rebuilt in full on each update rather than merged, so its order always
             // follows the latest diagnostics.
             SignalHistory.Clear();
             foreach (CaptureSignalHistory history in inputDiagnostics.SignalHistory)
             {
                 SignalHistory.Add(new CaptureCardInputHistoryEntryViewModel(history));
             }
         }
 
         /// <summary>
         /// Represents the logic and information of a channel on a capture card.
         /// </summary>
         public sealed class CaptureCardInputChannelViewModel : ValidatableViewModel
         {
             /// <summary>
             /// Indicates if the channel is currently locked to an input.
             /// </summary>
             private Nullable<bool> _isTimedOut;
 
             /// <summary>
             /// Indicates whether or not the channel is currently connected to inputs.
             /// </summary>
             private Nullable<bool> _isRunning;
 
             /// <summary>
             /// Indicates the current frame rate of the channel.
             /// </summary>
             private float _frameRate;
 
             /// <summary>
             /// Indicates if the target being captured is a secured destination.
             /// </summary>
             private Nullable<bool> _isSecureTarget;
 
             /// <summary>
             /// Creates a new viewmodel to represent the information of a channel on a capture card.
             /// </summary>
             /// <param name="channelDiagnostics">The channel that this viewmodel will represent.</param>
             public CaptureCardInputChannelViewModel(CaptureCardInputInformationPageViewModel parent, CaptureChannelDiagnostics channelDiagnostics)
             {
                 Parent = parent;
                 Index = channelDiagnostics.Index;
                 _isTimedOut = channelDiagnostics.IsTimedOut;
                 _isRunning = channelDiagnostics.IsRunning;
                 // A missing frame rate becomes 0 rather than null, so an unknown rate and a real
                 // zero look the same.
                 _frameRate = channelDiagnostics.FrameRate ?? default(float);
                 _isSecureTarget = channelDiagnostics.IsSecureTarget;
             }
 
             /// <summary>
             /// Gets the capture card input that owns this channel.
             /// </summary>
             public CaptureCardInputInformationPageViewModel Parent { get; }
 
             /// <summary>
             /// Gets the zero-based index to identify the input that owns this channel.
             /// </summary>
             public int Index { get; }
 
             /// <summary>
             /// Gets the one-based index to use when displaying this channel to users.
             /// </summary>
             public int DisplayedIndex
             {
                 get { return (Index + 1); }
             }
 
             /// <summary>
             /// Indicates if the channel is currently timed-out. Timeout means that the channel has lost its preferred video input.
             /// Null means unknown.
             /// </summary>
             public bool? IsTimedOut
             {
                 get { return _isTimedOut; }
                 private set { ChangeAndNotify(ref _isTimedOut, value); }
             }
 
             /// <summary>
             /// Indicates whether or not the channel is currently connected to inputs.
             /// Null means unknown.
             /// </summary>
             public bool? IsRunning
             {
                 get { return _isRunning; }
                 private set { ChangeAndNotify(ref _isRunning, value); }
             }
 
             /// <summary>
             /// Indicates the current frame rate to the channel.
             /// </summary>
             public float FrameRate
             {
                 get { return _frameRate; }
                 private set { ChangeAndNotify(ref _frameRate, value); }
             }
 
             /// <summary>
             /// Indicates if the target being captured is a secured destination.
             /// Null means unknown.
             /// </summary>
             public bool? IsSecureTarget
             {
                 get { return _isSecureTarget; }
                 private set { ChangeAndNotify(ref _isSecureTarget, value); }
             }
 
             /// <summary>
             /// Attempts to update the viewmodel with the latest information from the diagnostics engine.
             /// </summary>
             /// <param name="channelDiagnostics">The latest information about the channel.</param>
             public void OnDiagnosticsUpdated(CaptureChannelDiagnostics channelDiagnostics)
             {
                 IsTimedOut = channelDiagnostics.IsTimedOut;
                 IsRunning = channelDiagnostics.IsRunning;
                 FrameRate = channelDiagnostics.FrameRate ?? default(float);
                 IsSecureTarget = channelDiagnostics.IsSecureTarget;
             }
 
             /// <summary>
             /// Updates the channel's validation rules.
             /// </summary>
             protected override void SetupValidationRulesOverride()
             {
                 AddValidatedField(nameof(IsTimedOut), () => 
                 {
                     if (!IsTimedOut.HasValue)
                     {
                         return CreateResultForRule(ValidationRule.CaptureCardNullChannelTimedOut);
                     }
                     else if (IsTimedOut.Value == true)
                     {
                         return CreateResultForRule(ValidationRule.CaptureCardChannelTimedOut);
                     }
                     else
                     {
                         return CreateResultForRule(ValidationRule.CaptureCardSignalOkay);
                     }
                 });
 
                // Only an unknown running state is flagged; a channel that is not running is not
                // an error by itself.
                AddValidatedField(nameof(IsRunning), () => 
                {
                    if (!IsRunning.HasValue)
                    {
                        return CreateResultForRule(ValidationRule.CaptureCardNullChannelIsRunning);
                    }
                    else
                    {
                        return CreateResultForRule(ValidationRule.CaptureCardSignalOkay);
                    }
                });
 
                AddValidatedField(nameof(IsSecureTarget), () => 
                {
                    // Secure target is checked only for channels known to be running; unknown or
                    // stopped channels always pass.
                    if (!IsRunning.HasValue || IsRunning.Value == false)
                    {
                        return CreateResultForRule(ValidationRule.CaptureCardSignalOkay);
                    }

                    else if (!IsSecureTarget.HasValue)
                    {
                        return CreateResultForRule(ValidationRule.CaptureCardSignalOkay);
                    }
                    else if (IsSecureTarget.Value == false)
                    {
                        // A non-secure target is an error only when the parent input is known to
                        // have HDCP enabled; unknown HDCP passes.
                        if (Parent.IsHdcpEnabled.HasValue)
                        {
                            if (Parent.IsHdcpEnabled.Value == true)
                            {
                                return CreateResultForRule(ValidationRule.CaptureCardSecureTargetChannelIsNotSecure);
                            }
                        }
                    }
                    return CreateResultForRule(ValidationRule.CaptureCardSignalOkay);
                });

                AddValidatedField(nameof(FrameRate));
             }
         }
 
         /// <summary>
         /// Represents a viewmodel to describe a previously seen record of a signal being monitored on a capture card input.
         /// </summary>
         public sealed class CaptureCardInputHistoryEntryViewModel : ViewModel
         {
             /// <summary>
             /// Creates a new viewmodel to describe a previously seen record of a signal being monitored on a capture card input.
             /// </summary>
             /// <param name="signalHistory">The capture card diagnostics record to obtain information from.</param>
             public CaptureCardInputHistoryEntryViewModel(CaptureSignalHistory signalHistory)
             {
                 Type = signalHistory.SignalType;
                 Time = signalHistory.Time;
                 HorizontalActive = signalHistory.HorizontalActive;
                 VerticalActive = signalHistory.VerticalActive;
                 HorizontalFrequency = signalHistory.HorizontalFrequency;
                 VerticalFrequency = signalHistory.VerticalFrequency;
                 IsHSyncPositive = signalHistory.IsHSyncPositive;
                 IsVSyncPositive = signalHistory.IsVSyncPositive;
                 IsInterlaced = signalHistory.IsInterlaced;
                 Encryption = LanguageHelpers.ToHumanString(signalHistory.Encryption);
             }
 
             /// <summary>
             /// The signal type that was seen.
             /// </summary>
             public string Type { get; }
 
             /// <summary>
             /// The timestamp for when the signal type was seen.
             /// </summary>
             public DateTime Time { get; }
 
             /// <summary>
             /// The horizontal active used to describe the signal.
             /// </summary>
             public int HorizontalActive { get; }
 
             /// <summary>
             /// The vertical active used to describe the signal.
             /// </summary>
             public int VerticalActive { get; }
 
             /// <summary>
             /// The horizontal frequency of the signal.
             /// </summary>
             public float HorizontalFrequency { get; }
 
             /// <summary>
             /// The vertical frequency of the signal.
             /// </summary>
             public float VerticalFrequency { get; }
 
             /// <summary>
             /// The hysnc polarity of the signal.
             /// </summary>
             public bool IsHSyncPositive { get; }
 
             /// <summary>
             /// The vsync polarity of the signal.
             /// </summary>
             public bool IsVSyncPositive { get; }
 
             /// <summary>
             /// Indicates whether or not the signal is interlaced.
             /// </summary>
             public bool IsInterlaced { get; }
 
             /// <summary>
             /// The encryption mode monitored for the input.
             /// </summary>
             public string Encryption { get; }
         }
 
     }
 }
