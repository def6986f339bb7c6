/*
 * Page view model for one graphics-card output port. It is built from an OutputDiagnostics
 * snapshot and refreshed when new system diagnostics arrive. The constructor copies the port
 * values into fields and wraps timings, EDID and port-type-specific diagnostics in child view
 * models. OnDiagnosticsUpdated finds the matching card through the parent page's chassis and slot,
 * then finds the output by Index, and pushes each value through notifying setters. It also swaps
 * child view models and keeps their validation registrations in step. PreviewRectangle maps this
 * port's VisibleRegion into pixel coordinates of the desktop snapshot shared through the system
 * view model, and UpdateCroppedDesktop crops that snapshot for display.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Diagnostics.Inspectors;
using Diagnostics.Inspectors.DecodeCards;
using Diagnostics.Inspectors.GraphicsCards;
using Diagnostics.Model;
using Diagnostics.Shared.Navigation;
using Diagnostics.Shared.Services;
using Diagnostics.Shared.Utilities;
using Diagnostics.Shared.Validation;
using Diagnostics.Shared.Validation.Rules;
using Diagnostics.ViewModels.Components;
using Diagnostics.ViewModels.Utilities;
using Size = System.Windows.Size;

namespace Diagnostics.ViewModels.Pages
{
    /// <summary>
    ///     View model which represents a single output port on a graphics card.
    /// </summary>
    public sealed class GraphicsCardOutputInformationPageViewModel : DiagnosticsPageViewModel
    {
        #region Fields

        /// <summary>
        /// Read during updates to decide whether the desktop crop is refreshed.
        /// </summary>
        private readonly IApplicationService _applicationService;
        /// <summary>
        /// Shared source of the desktop snapshot, the desktop rectangle, every graphics output and
        /// every capture input; PreviewRectangle and the HDCP rule read it on each call.
        /// </summary>
        private readonly SystemDiagnosticsViewModel _systemDiagnosticsViewModel;
        /// <summary>
        /// Returned as Parent, and its ChassisIndex and SlotIndex are used to find this card again
        /// in later diagnostics.
        /// </summary>
        private readonly GraphicsCardInformationPageViewModel _parentPage;

        private bool _isActive;
        private bool _isConnected;
        private bool _isHighlighted;
        private bool _isHdcpSupported;
        private bool _isHdcpEnabled;
        /// <summary>
        /// Its setter raises HdcpStatus, so the text shown in the UI follows this code.
        /// </summary>
        private HdcpAuthResultCode _rawHdcpStatus;
        /// <summary>
        /// When the model has no rectangle, default(Rectangle) is stored, which is all zeros.
        /// </summary>
        private Rectangle _targetRegion;
        /// <summary>
        /// An empty value here makes UpdateCroppedDesktop clear the image instead of cropping.
        /// </summary>
        private Rectangle _visibleRegion;
        /// <summary>
        /// Null means no twin information was reported; for an active output the twin rule turns
        /// that into CardInformationIsUnavailable.
        /// </summary>
        private TwinErrorCode? _rawTwinStatus;
        private DisplayTimingsViewModel _activeTimings;
        private DisplayEdidViewModel _edid;
        private PortDiagnosticsViewModel _diagnostics;

        /// <summary>
        /// Written only by UpdateCroppedDesktop, together with _screenSize.
        /// </summary>
        private CroppedBitmap _imageSource;
        private Size _screenSize;

        #endregion
        #region Constructors

        /// <summary>
        ///     Creates a new instance of the <see cref="GraphicsCardOutputInformationPageViewModel" />.
        /// </summary>
        /// <param name="applicationService">
        ///     The system application service instance.
        /// </param>
        /// <param name="systemDiagnosticsViewModel">
        ///     The top-level system diagnostics view model.
        /// </param>
        /// <param name="parentPage">
        ///     The graphics card information page view model in which this page resides.
        /// </param>
        /// <param name="outputDiagnostics">
        ///     The output diagnostics model.
        /// </param>
        public GraphicsCardOutputInformationPageViewModel(
            IApplicationService applicationService,
            SystemDiagnosticsViewModel systemDiagnosticsViewModel,
            GraphicsCardInformationPageViewModel parentPage,
            OutputDiagnostics outputDiagnostics)
        {
            // All four arguments are required, because later methods dereference them without
            // checks.
            if (applicationService == null) throw new ArgumentNullException(nameof(applicationService));
            if (systemDiagnosticsViewModel == null) throw new ArgumentNullException(nameof(systemDiagnosticsViewModel));
            if (parentPage == null) throw new ArgumentNullException(nameof(parentPage));
            if (outputDiagnostics == null) throw new ArgumentNullException(nameof(outputDiagnostics));

            _applicationService = applicationService;
            _systemDiagnosticsViewModel = systemDiagnosticsViewModel;
            _parentPage = parentPage;

            // NavigationName, Index and ScreenIndex are get-only and fixed at construction; Index
            // is the key used to locate this output in later diagnostics.
            NavigationName = outputDiagnostics.PortName;
            Index = outputDiagnostics.Index;
            ScreenIndex = outputDiagnostics.ScreenIndex;

            // Backing fields are assigned directly, so no change notifications are raised while
            // the object is being built.
            _isActive = outputDiagnostics.IsActive;
            _isConnected = outputDiagnostics.IsConnected;
            _isHdcpSupported = outputDiagnostics.IsHdcpSupported;
            _isHdcpEnabled = outputDiagnostics.IsHdcpEnabled;
            _rawHdcpStatus = outputDiagnostics.HdcpStatus;
            _targetRegion = outputDiagnostics.DesktopRectangle ?? default(Rectangle);
            _visibleRegion = outputDiagnostics.VisibleRectangle ?? default(Rectangle);
            _rawTwinStatus = outputDiagnostics.TwinStatusCode;

            // A missing timings or EDID model leaves the child null; SetupValidationRulesOverride
            // then registers a plain field instead of a validated child.
            _activeTimings = outputDiagnostics.ActiveTimings == null
                ? null
                : new DisplayTimingsViewModel(outputDiagnostics.ActiveTimings);
            _edid = outputDiagnostics.Edid == null
                ? null
                : new DisplayEdidViewModel(outputDiagnostics.Edid);

            // The three type tests run independently. The DisplayPort view model also receives
            // this page. When no test matches, _diagnostics stays null.
            if (outputDiagnostics.Diagnostics is DisplayPortOutputPortDiagnostics dpd)
                _diagnostics = new DisplayPortPortDiagnosticsViewModel(this, dpd);
            if (outputDiagnostics.Diagnostics is HdmiOutputPortDiagnostics hpd)
                _diagnostics = new HdmiPortDiagnosticsViewModel(hpd);
            if (outputDiagnostics.Diagnostics is FpagSplitterOutputPortDiagnostics fpd)
                _diagnostics = new FpgaSplitterPortDiagnosticsViewModel(fpd);
        }

        #endregion
        #region DiagnosticsPageViewModel Overrides

        /// <inheritdoc />
        public override bool HasValidInformation => true;

        /// <inheritdoc />
        public override INavigatableViewModel Parent => _parentPage;

        /// <inheritdoc />
        public override string NavigationName { get; }

        /// <inheritdoc />
        public override string NavigationSubheading
        {
            // Recomputed on every read from IsActive, IsConnected and VisibleRegion; their setters
            // raise this name when they change.
            get
            {
                // Inactive outputs show only this text, with no connection state or region.
                if (!IsActive)
                    return "(Inactive)";

                var status = IsConnected ? "Connected" : "Disconnected";
                // Example: a connected output with VisibleRegion 1920 x 1080 at 0, 0 yields
                // "(Connected, 1920 x 1080 @ 0, 0)".
                var region = IsActive
                    ? $", {VisibleRegion.Width} x {VisibleRegion.Height} @ {VisibleRegion.X}, {VisibleRegion.Y}"
                    : string.Empty;

                return $"({status}{region})";
            }
        }

        #endregion
        #region Public Properties

        /// <summary>
        ///     Gets a value indicating the zero-based index of the map result.
        /// </summary>
        public int Index { get; }

        /// <summary>
        ///     Gets a value indicating the one-based index of the map result for displaying in the UI.
        /// </summary>
        public int DisplayedIndex => Index + 1;

        /// <summary>
        ///     Gets a value indicating the zero-based index of the screen object corresponding to this output,
        ///     or <b>null</b> if there was no screen object associated with this output port or index.
        /// </summary>
        public int? ScreenIndex { get; }

        /// <summary>
        ///     Gets a value indicating whether the output is active.
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            private set
            {
                // NavigationSubheading is raised only when ChangeAndNotify reports that the value
                // changed.
                if(ChangeAndNotify(ref _isActive, value))
                    OnNamedPropertyChanged(nameof(NavigationSubheading));
            }
        }

        /// <summary>
        ///     Gets a value indicating whether the output is connected to a display.
        /// </summary>
        public bool IsConnected
        {
            get { return _isConnected; }
            private set
            {
                // Connection state is part of the subheading text, so that name is raised as well.
                if (ChangeAndNotify(ref _isConnected, value))
                    OnNamedPropertyChanged(nameof(NavigationSubheading));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is highlighted.
        /// </summary>
        /// <value>
        /// <c>True</c> if this instance is highlighted, <c>false</c> otherwise.
        /// </value>
        public bool IsHighlighted
        {
            get { return _isHighlighted; }
            // The only public setter among these flags.
            set { ChangeAndNotify(ref _isHighlighted, value); }
        }

        /// <summary>
        ///     Gets a value indicating whether this output has a valid cropped image source.
        /// </summary>
        public bool HasImageSource => ImageSource != null;

        /// <summary>
        ///     Gets the converted image source for the cropped image.
        /// </summary>
        public CroppedBitmap ImageSource
        {
            get { return _imageSource; }
            // HasImageSource is derived from this value.
            private set { ChangeAndNotify(ref _imageSource, value); }
        }

        /// <summary>
        ///     Gets a value indicating the size of the cropped image.
        /// </summary>
        public Size ScreenSize
        {
            get { return _screenSize; }
            // UpdateCroppedDesktop sets this to half the crop's pixel size, or Size.Empty when
            // there is nothing to crop.
            private set { ChangeAndNotify(ref _screenSize, value); }
        }

        /// <summary>
        ///     Gets a value indicating whether this output supports HDCP.
        /// </summary>
        public bool IsHdcpSupported
        {
            get { return _isHdcpSupported; }
            private set { ChangeAndNotify(ref _isHdcpSupported, value); }
        }

        /// <summary>
        ///     Gets a value indicating whether this output has HDCP enabled.
        /// </summary>
        public bool IsHdcpEnabled
        {
            get { return _isHdcpEnabled; }
            private set { ChangeAndNotify(ref _isHdcpEnabled, value); }
        }

        /// <summary>
        ///     Gets the raw HDCP status code from the HDCP report.
        /// </summary>
        public HdcpAuthResultCode RawHdcpStatus
        {
            get { return _rawHdcpStatus; }
            private set
            {
                // HdcpStatus has no backing field, so it is announced here whenever the raw code
                // changes.
                if (ChangeAndNotify(ref _rawHdcpStatus, value))
                    OnNamedPropertyChanged(nameof(HdcpStatus));
            }
        }

        /// <summary>
        ///     Gets the string representation of the HDCP status.
        /// </summary>
        public string HdcpStatus => RawHdcpStatus.ToHumanString();

        /// <summary>
        ///     Gets the region of the desktop snapshot to use while cropping for this preview.
        /// </summary>
        public Rectangle PreviewRectangle
        {
            // Recomputed on every read, from the current active outputs and the current snapshot.
            get
            {
                // Collects active outputs from every graphics card, not just this one, because
                // together they define where the snapshot's origin lies.
                var activeOutputs = _systemDiagnosticsViewModel.GraphicsCards.AllOutputs
                    .Where(o => o.IsActive)
                    .ToList();

                // With no snapshot, or with no active output, there is nothing to map, so an empty
                // rectangle is returned.
                if (_systemDiagnosticsViewModel.DesktopSnapshot == null || activeOutputs.Any() == false)
                    return Rectangle.Empty;

                // The smallest Left and Top among the active outputs' visible regions act as the
                // snapshot's origin, since desktop coordinates can be negative.
                var minimumX = activeOutputs.Min(output => output.VisibleRegion.Left);
                var minimumY = activeOutputs.Min(output => output.VisibleRegion.Top);
                // Ratio of snapshot pixels to desktop units, taken from the widths only; the same
                // factor scales the vertical values too.
                var scaleX = (double)_systemDiagnosticsViewModel.DesktopSnapshot.PixelWidth / _systemDiagnosticsViewModel.DesktopRectangle.Width;

                // Example: with two active outputs at X -1920 and 0, each 1920 wide, a 3840-wide
                // desktop and a 1920-pixel snapshot, scaleX is 0.5. For the output at X 0, left =
                // round((0 - -1920) * 0.5) = 960, clamped into 0..PixelWidth.
                var left = MathHelpers
                    .Clamp((int)Math.Round((VisibleRegion.X - minimumX) * scaleX), 0, _systemDiagnosticsViewModel.DesktopSnapshot.PixelWidth);
                // The vertical offset is measured from minimumY and clamped into 0..PixelHeight.
                var top = MathHelpers
                    .Clamp((int)Math.Round((VisibleRegion.Y - minimumY) * scaleX), 0, _systemDiagnosticsViewModel.DesktopSnapshot.PixelHeight);

                // Continuing the example: round(1920 * 0.5) = 960, clamped to at most PixelWidth -
                // left = 960, so the crop never runs past the snapshot's right edge.
                var width = MathHelpers.Clamp(
                    (int)Math.Round(VisibleRegion.Width * scaleX),
                    0,
                    _systemDiagnosticsViewModel.DesktopSnapshot.PixelWidth - left);

                // The height is limited by PixelHeight - top in the same way, so the bottom edge
                // stays inside the snapshot.
                var height = MathHelpers.Clamp(
                    (int)Math.Round(VisibleRegion.Height * scaleX),
                    0,
                    _systemDiagnosticsViewModel.DesktopSnapshot.PixelHeight - top);

                return new Rectangle(left, top, width, height);
            }
        }

        /// <summary>
        ///     Gets the region of the desktop for this output.
        /// </summary>
        public Rectangle TargetRegion
        {
            get { return _targetRegion; }
            private set
            {
                // A change also announces PreviewRectangle to bindings.
                if (ChangeAndNotify(ref _targetRegion, value))
                    OnNamedPropertyChanged(nameof(PreviewRectangle));
            }
        }

        /// <summary>
        ///     Gets the region of the desktop which is visible for this output.
        /// </summary>
        public Rectangle VisibleRegion
        {
            get { return _visibleRegion; }
            private set
            {
                // VisibleRegion feeds both the preview crop and the subheading text, so both names
                // are raised when it changes.
                if (ChangeAndNotify(ref _visibleRegion, value))
                {
                    OnNamedPropertyChanged(nameof(PreviewRectangle));
                    OnNamedPropertyChanged(nameof(NavigationSubheading));
                }
            }
        }

        /// <summary>
        ///     Gets the raw twin status code from the twin topology status information.
        /// </summary>
        public TwinErrorCode? RawTwinStatus
        {
            get { return _rawTwinStatus; }
            private set
            {
                // TwinStatus is derived text, so it is raised when the raw code changes.
                if (ChangeAndNotify(ref _rawTwinStatus, value))
                    OnNamedPropertyChanged(nameof(TwinStatus));
            }
        }

        /// <summary>
        ///     Gets the string representation of the twin status.
        /// </summary>
        public string TwinStatus => RawTwinStatus.ToHumanString();

        /// <summary>
        ///     Gets a value indicating whether the active timings information is valid or not.
        /// </summary>
        public bool IsActiveTimingsValid => ActiveTimings != null;

        /// <summary>
        ///     Gets active timings information about the connected display, if present.
        /// </summary>
        public DisplayTimingsViewModel ActiveTimings
        {
            get { return _activeTimings; }
            private set
            {
                // IsActiveTimingsValid depends only on whether this is null, so it is raised here.
                if (ChangeAndNotify(ref _activeTimings, value))
                    OnNamedPropertyChanged(nameof(IsActiveTimingsValid));
            }
        }

        /// <summary>
        ///     Gets a value indicating whether the EDID Key Set information is valid or not.
        /// </summary>
        public bool IsEdidValid => Edid != null;

        /// <summary>
        ///     Gets EDID Key Set information about the connected display, if present.
        /// </summary>
        public DisplayEdidViewModel Edid
        {
            get { return _edid; }
            private set
            {
                // IsEdidValid is raised for the same reason.
                if (ChangeAndNotify(ref _edid, value))
                    OnNamedPropertyChanged(nameof(IsEdidValid));
            }
        }

        /// <summary>
        ///     Gets port diagnostics information for this output.
        /// </summary>
        public PortDiagnosticsViewModel Diagnostics
        {
            get { return _diagnostics; }
            // Replaced by the private update, which also re-registers validation.
            private set { ChangeAndNotify(ref _diagnostics, value); }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Crops the shared desktop snapshot to PreviewRectangle for the preview image. It is
        /// called from the private update only while the system blueprint is visible.
        /// </summary>
        public void UpdateCroppedDesktop()
        {
            // Without a snapshot, or with an empty visible region, the image and size are cleared,
            // and HasImageSource becomes false.
            if (_systemDiagnosticsViewModel.DesktopSnapshot == null || VisibleRegion.IsEmpty)
            {
                ImageSource = null;
                ScreenSize = Size.Empty;
                return;
            }

            // PreviewRectangle is a computed property, so each of these four reads recalculates it
            // from the current outputs.
            ImageSource = new CroppedBitmap(
                _systemDiagnosticsViewModel.DesktopSnapshot,
                new Int32Rect(
                    PreviewRectangle.X,
                    PreviewRectangle.Y,
                    PreviewRectangle.Width,
                    PreviewRectangle.Height));

            // Displayed at half the pixel size; for example, a 960 x 540 crop gives a ScreenSize
            // of 480 x 270.
            ScreenSize = new Size(
                PreviewRectangle.Width / 2d,
                PreviewRectangle.Height / 2d);
        }

        /// <inheritdoc />
        public override void OnDiagnosticsUpdated(SystemDiagnostics newDiagnostics)
        {
            // Looks up the card at the parent page's chassis and slot in the new device tree; the
            // null-conditional below covers the case where no card is found.
            var newDiagnosticsCard = newDiagnostics.DeviceTree.FindCard<GraphicsCardDiagnostics>(_parentPage.ChassisIndex, _parentPage.SlotIndex);
            // Outputs are matched by Index. If the card or the output is missing, the update is
            // skipped and the previous values remain.
            var outputDiagnostics = newDiagnosticsCard?.Outputs.FirstOrDefault(output => output.Index == Index);

            if (outputDiagnostics != null)
                OnDiagnosticsUpdated(outputDiagnostics);
        }

        /// <inheritdoc />
        protected override void SetupValidationRulesOverride()
        {
            #region Graphics Card Capture Group

            // Fields registered without a delegate are added without a custom rule.
            AddValidatedField(nameof(DisplayedIndex));
            AddValidatedField(nameof(TargetRegion));
            AddValidatedField(nameof(VisibleRegion));
            // Only active outputs are checked. A null code means the information is unavailable,
            // and any code other than None means the twin topology is misconfigured; inactive
            // outputs always pass.
            AddValidatedField(nameof(TwinStatus), () =>
            {
                if (IsActive)
                {
                    if (RawTwinStatus == null)
                        return CreateResultForRule(ValidationRule.CardInformationIsUnavailable);
                    if (RawTwinStatus != TwinErrorCode.None)
                        return CreateResultForRule(ValidationRule.TwinTopologyIsConfiguredIncorrectly);
                }
                return CreateResultForRule(ValidationRule.NoErrors);
            });

            // Collects the four output fields into the "Output" group.
            AddToGroup(
                "Output",
                nameof(DisplayedIndex),
                nameof(TargetRegion),
                nameof(VisibleRegion),
                nameof(TwinStatus));

            #endregion
            #region Connected Display Group

            AddValidatedField(nameof(IsActive));
            // Inactive outputs pass. An active but disconnected output gives
            // DisplayShouldBeConnected, and a connected output without EDID gives
            // ConnectedDisplayRequired.
            AddValidatedField(nameof(IsConnected), () =>
            {
                if (IsActive == false)
                    return CreateResultForRule(ValidationRule.NoErrors);
                return IsConnected
                    ? IsEdidValid
                        ? CreateResultForRule(ValidationRule.NoErrors)
                        : CreateResultForRule(ValidationRule.ConnectedDisplayRequired)
                    : CreateResultForRule(ValidationRule.DisplayShouldBeConnected);
            });
            AddValidatedField(nameof(IsHdcpSupported));
            // Fails only when all four conditions hold: the output is connected, some capture
            // input reports IsHdcpEnabled as true, and this output has HDCP neither enabled nor
            // supported.
            AddValidatedField(nameof(IsHdcpEnabled), () =>
            {
                if (IsConnected
                    && _systemDiagnosticsViewModel.CaptureCards.AllInputs.Any(input => input.IsHdcpEnabled == true)
                    && !IsHdcpEnabled
                    && !IsHdcpSupported)
                    return CreateResultForRule(ValidationRule.HdcpShouldBeEnabled);
                return CreateResultForRule(ValidationRule.NoErrors);
            });
            // Passes when the output is disconnected or the code is AuthenticationSuccess or None;
            // any other code yields LastHdcpAuthShouldHaveSucceeded.
            AddValidatedField(nameof(HdcpStatus), () =>
                IsConnected == false
                || RawHdcpStatus == HdcpAuthResultCode.AuthenticationSuccess
                || RawHdcpStatus == HdcpAuthResultCode.None
                    ? CreateResultForRule(ValidationRule.NoErrors)
                    : CreateResultForRule(ValidationRule.LastHdcpAuthShouldHaveSucceeded));

            AddToGroup(
                "ConnectedDisplay",
                nameof(IsActive),
                nameof(IsConnected),
                nameof(IsHdcpSupported),
                nameof(IsHdcpEnabled),
                nameof(HdcpStatus));

            #endregion
            #region Timings / EDID

            // A null child is registered as a plain field and a present one as a validated child;
            // the private update keeps to this same convention when the child appears or
            // disappears.
            if (ActiveTimings == null)
                AddValidatedField(nameof(ActiveTimings));
            else
                AddValidatedChild(nameof(ActiveTimings), ActiveTimings);

            if (Edid == null)
                AddValidatedField(nameof(Edid));
            else
                AddValidatedChild(nameof(Edid), Edid);

            #endregion
            #region Port Diagnostics

            // Same convention as for the timings and the EDID.
            if (Diagnostics == null)
                AddValidatedField(nameof(Diagnostics));
            else
                AddValidatedChild(nameof(Diagnostics), Diagnostics);

            #endregion
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Applies one output's new values, then reconciles the three kinds of child view model
        /// with the new model.
        /// </summary>
        private void OnDiagnosticsUpdated(OutputDiagnostics outputDiagnostics)
        {
            // Screen shot first in case the port's been disabled.
            if (_applicationService.IsSystemBlueprintVisible)
                UpdateCroppedDesktop();

            // The crop above used the previous VisibleRegion, since the new regions are assigned
            // only below. Each setter raises notifications only on a real change.
            IsActive = outputDiagnostics.IsActive;
            IsConnected = outputDiagnostics.IsConnected;
            IsHdcpSupported = outputDiagnostics.IsHdcpSupported;
            IsHdcpEnabled = outputDiagnostics.IsHdcpEnabled;
            RawHdcpStatus = outputDiagnostics.HdcpStatus;
            TargetRegion = outputDiagnostics.DesktopRectangle ?? default(Rectangle);
            VisibleRegion = outputDiagnostics.VisibleRectangle ?? default(Rectangle);
            RawTwinStatus = outputDiagnostics.TwinStatusCode;

            // When both the old and the new timings exist, the child is updated in place. When
            // presence changes, the old registration is removed first and then re-added as a plain
            // field or as a child, so validation never holds a stale entry.
            if (outputDiagnostics.ActiveTimings == null)
            {
                if (ActiveTimings != null)
                {
                    // Removed before the property is cleared, so the registration still refers to
                    // the existing child when it is dropped.
                    RemoveValidatable(nameof(ActiveTimings));
                    ActiveTimings = null;
                    AddValidatedField(nameof(ActiveTimings));
                }
            }
            else
            {
                // Updating in place keeps the same instance, so its child registration stays
                // valid.
                if (ActiveTimings != null)
                    ActiveTimings.OnDiagnosticsUpdated(outputDiagnostics.ActiveTimings);
                else
                {
                    // Removes the plain field that was registered while the timings were null.
                    RemoveValidatable(nameof(ActiveTimings));
                    ActiveTimings = new DisplayTimingsViewModel(outputDiagnostics.ActiveTimings);
                    AddValidatedChild(nameof(ActiveTimings), ActiveTimings);
                }
            }

            // EDID follows the same add, update and remove pattern as the timings.
            if (outputDiagnostics.Edid == null)
            {
                if (Edid != null)
                {
                    RemoveValidatable(nameof(Edid));
                    Edid = null;
                    AddValidatedField(nameof(Edid));
                }
            }
            else
            {
                if (Edid != null)
                    Edid.OnDiagnosticsUpdated(outputDiagnostics.Edid);
                else
                {
                    RemoveValidatable(nameof(Edid));
                    Edid = new DisplayEdidViewModel(outputDiagnostics.Edid);
                    AddValidatedChild(nameof(Edid), Edid);
                }
            }

            // If the port kind differs from the current child's type, the child is replaced and
            // re-registered rather than updated.
            var dpd = outputDiagnostics.Diagnostics as DisplayPortOutputPortDiagnostics;
            if (dpd != null)
            {
                // Pattern matching tells whether the existing child already has the matching view
                // model type.
                if (Diagnostics is DisplayPortPortDiagnosticsViewModel dpdvm)
                    dpdvm.OnDiagnosticsUpdated(dpd);
                else
                {
                    RemoveValidatable(nameof(Diagnostics));
                    Diagnostics = new DisplayPortPortDiagnosticsViewModel(this, dpd);
                    AddValidatedChild(nameof(Diagnostics), Diagnostics);
                }
            }
            // Same handling for HDMI diagnostics.
            var hpd = outputDiagnostics.Diagnostics as HdmiOutputPortDiagnostics;
            if (hpd != null)
            {
                if (Diagnostics is HdmiPortDiagnosticsViewModel hdmivm)
                    hdmivm.OnDiagnosticsUpdated(hpd);
                else
                {
                    RemoveValidatable(nameof(Diagnostics));
                    Diagnostics = new HdmiPortDiagnosticsViewModel(hpd);
                    AddValidatedChild(nameof(Diagnostics), Diagnostics);
                }
            }
            // Same handling for FPGA splitter diagnostics.
            var fpd = outputDiagnostics.Diagnostics as FpagSplitterOutputPortDiagnostics;
            if (fpd != null)
            {
                if (Diagnostics is FpgaSplitterPortDiagnosticsViewModel fpdVm)
                    fpdVm.OnDiagnosticsUpdated(fpd);
                else
                {
                    RemoveValidatable(nameof(Diagnostics));
                    Diagnostics = new FpgaSplitterPortDiagnosticsViewModel(fpd);
                    AddValidatedChild(nameof(Diagnostics), Diagnostics);
                }
            }
            // If the new model carries none of the three types, the existing child is dropped and
            // a plain field is registered; nothing happens when it is already null.
            if (dpd == null && hpd == null && fpd == null && Diagnostics != null)
            {
                RemoveValidatable(nameof(Diagnostics));
                Diagnostics = null;
                AddValidatedField(nameof(Diagnostics));
            }
        }

        #endregion
    }
}
