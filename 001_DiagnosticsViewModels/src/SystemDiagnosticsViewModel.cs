/*
 * Wraps one SystemDiagnostics object, either live data or the contents of a stored snapshot with
 * its metadata, and splits it across seven page view models that serve both as navigation children
 * and as validated children. Both constructors store the diagnostics and call CreatePages.
 * CreatePages decodes the desktop image, builds the pages, loads the rule database, sets up
 * validation and runs the first validation pass. OnDiagnosticsUpdated then pushes each newer
 * diagnostics object into those same page instances without rebuilding them. It revalidates last,
 * while holding the lock that WithHaltedValidation also takes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Diagnostics.Model;
using Diagnostics.Shared.Commands;
using Diagnostics.Shared.Navigation;
using Diagnostics.Shared.Services;
using Diagnostics.Shared.Validation;
using Diagnostics.Shared.Validation.Rules;
using Diagnostics.ViewModels.Pages;

namespace Diagnostics.ViewModels
{
    public sealed class SystemDiagnosticsViewModel : DiagnosticsViewModel
    {
        /// <summary>
        /// The lock that WithHaltedValidation holds. Revalidation in OnDiagnosticsUpdated runs
        /// under it, so an action passed to WithHaltedValidation on another thread and a
        /// revalidation never run at the same time.
        /// </summary>
        private readonly object _syncRoot;

        private readonly ISettingsService _settingsService;
        private readonly IHardwareInformationService _hardwareInformationService;
        private readonly IApplicationService _applicationService;

        // These properties store navigational data.
        private List<INavigatableViewModel> _navigationChildren;

        // This properties stores the current snapshot of the desktop.
        private BitmapImage _desktopSnapshot;
        private Rectangle _desktopRectangle;
        /// <summary>
        /// For an instance built from a snapshot, this holds the snapshot's diagnostics, not live
        /// data. SnapshotComparerViewModel reads it through CurrentDiagnostics as the side it
        /// compares against the stored baseline.
        /// </summary>
        private SystemDiagnostics _currentDiagnostics;

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemDiagnosticsViewModel"/> class.
        /// </summary>
        /// <param name="settingsService">The settings service instance.</param>
        /// <param name="hardwareInformationService">The hardware information service.</param>
        /// <param name="applicationService">The application service instance.</param>
        /// <param name="diagnostics">The diagnostics</param>
        public SystemDiagnosticsViewModel(ISettingsService settingsService, IHardwareInformationService hardwareInformationService, IApplicationService applicationService, SystemDiagnostics diagnostics)
        {
            if (settingsService == null)
                throw new ArgumentNullException("settingsService");
            if (hardwareInformationService == null)
                throw new ArgumentNullException("hardwareInformationService");
            if (applicationService == null)
                throw new ArgumentNullException("applicationService");
            if (diagnostics == null)
                throw new ArgumentNullException("diagnostics");

            _syncRoot = new object();
            _settingsService = settingsService;
            _hardwareInformationService = hardwareInformationService;
            _applicationService = applicationService;

            // The field is assigned directly, so the property setter's ChangeAndNotify is skipped
            // while the object is still being constructed.
            _currentDiagnostics = diagnostics;
            CreatePages(diagnostics);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemDiagnosticsViewModel"/> class from a snapshot.
        /// </summary>
        /// <param name="settingsService">The settings service instance.</param>
        /// <param name="hardwareInformationService">The hardware information service.</param>
        /// <param name="applicationService">The application service instance.</param>
        /// <param name="diagnosticsSnapshot">The diagnostics snapshot</param>
        public SystemDiagnosticsViewModel(ISettingsService settingsService, IHardwareInformationService hardwareInformationService, IApplicationService applicationService, SystemDiagnosticsSnapshot diagnosticsSnapshot)
        {
            if (settingsService == null)
                throw new ArgumentNullException("settingsService");
            if (hardwareInformationService == null)
                throw new ArgumentNullException("hardwareInformationService");
            if (applicationService == null)
                throw new ArgumentNullException("applicationService");
            if (diagnosticsSnapshot == null)
                throw new ArgumentNullException("diagnosticsSnapshot");

            _syncRoot = new object();
            _settingsService = settingsService;
            _hardwareInformationService = hardwareInformationService;
            _applicationService = applicationService;

            _currentDiagnostics = diagnosticsSnapshot.Snapshot;
            // Only this constructor passes metadata, and of all the pages only the system page
            // receives it.
            CreatePages(diagnosticsSnapshot.Snapshot, diagnosticsSnapshot.MetaData);
        }

        /// <summary>
        /// Gets the navigation children.
        /// </summary>
        public IReadOnlyList<INavigatableViewModel> Children
        {
            get
            {
                // After either constructor returns, this holds the seven pages in the same order
                // as the navigation list built in CreatePages.
                return _navigationChildren;
            }
        }

        public SystemDiagnostics CurrentDiagnostics
        {
            get
            {
                return _currentDiagnostics;
            }
            private set
            {
                ChangeAndNotify(ref _currentDiagnostics, value);
            }
        }
        
        /// <summary>
        /// Gets a snapshot of the desktop.
        /// </summary>
        public BitmapImage DesktopSnapshot
        {
            get
            {
                return _desktopSnapshot;
            }
            set
            {
                ChangeAndNotify(ref _desktopSnapshot, value);
            }
        }

        /// <summary>
        /// Gets the desktop rectangle.
        /// </summary>
        public Rectangle DesktopRectangle
        {
            get
            {
                return _desktopRectangle;
            }
            set
            {
                ChangeAndNotify(ref _desktopRectangle, value);
            }
        }

        /// <summary>
        /// Gets the page for the system.
        /// </summary>
        public SystemPageViewModel System
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the page for the host machine information.
        /// </summary>
        public HostMachinePageViewModel HostMachine
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the page for the event logs.
        /// </summary>
        public EventLogPageViewModel EventLogs
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the page for the chassis.
        /// </summary>
        public ChassisPageViewModel Chassis
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the page for the capture cards.
        /// </summary>
        public CaptureCardPageViewModel CaptureCards
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the page for the graphics cards.
        /// </summary>
        public GraphicsCardPageViewModel GraphicsCards
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the page for the SQX cards.
        /// </summary>
        public SqxCardPageViewModel SqxCards
        {
            get;
            private set;
        }

        /// <summary>
        /// The existing pages are updated in place; neither they nor the navigation list are
        /// recreated, so anything bound to System, Chassis and the other pages keeps the same
        /// objects. The desktop image and rectangle are refreshed before the pages, and validation
        /// runs after all seven pages have the new data.
        /// </summary>
        public override void OnDiagnosticsUpdated(SystemDiagnostics newDiagnostics)
        {
            CurrentDiagnostics = newDiagnostics;
            UpdateDesktopSnapshot(newDiagnostics.VideoWall.DesktopSnapshot);
            DesktopRectangle = newDiagnostics.VideoWall.VideoWallSize;
            
            System.OnDiagnosticsUpdated(newDiagnostics);
            HostMachine.OnDiagnosticsUpdated(newDiagnostics);
            EventLogs.OnDiagnosticsUpdated(newDiagnostics);
            Chassis.OnDiagnosticsUpdated(newDiagnostics);
            CaptureCards.OnDiagnosticsUpdated(newDiagnostics);
            GraphicsCards.OnDiagnosticsUpdated(newDiagnostics);
            SqxCards.OnDiagnosticsUpdated(newDiagnostics);

            // Revalidation runs inside the lock, so it waits for any action currently running in
            // WithHaltedValidation on another thread.
            WithHaltedValidation(RevalidateAndGenerateAlarms);
        }

        /// <summary>
        /// Executes the given action block with validation halted.
        /// </summary>
        public void WithHaltedValidation(Action action)
        {
            // A C# lock can be re-entered by the thread that already holds it, so an action that
            // calls WithHaltedValidation again on the same thread does not deadlock.
            lock (_syncRoot)
            {
                action();
            }
        }

        protected override void SetupValidationRulesOverride()
        {
            // Gives DesktopNotCaptured while no image was decoded, which includes the case of
            // missing or empty image bytes, and DesktopCaptured otherwise.
            AddValidatedField("DesktopSnapshot", () => DesktopSnapshot == null
                    ? CreateResultForRule(ValidationRule.DesktopNotCaptured)
                    : CreateResultForRule(ValidationRule.DesktopCaptured));

            // The seven pages are registered as children, so their own validation results feed
            // into the result for this view model.
            AddValidatedChild("System", System);
            AddValidatedChild("HostMachine", HostMachine);
            AddValidatedChild("EventLogs", EventLogs);
            AddValidatedChild("Chassis", Chassis);
            AddValidatedChild("CaptureCards", CaptureCards);
            AddValidatedChild("GraphicsCards", GraphicsCards);
            AddValidatedChild("SqxCards", SqxCards);
        }
        
        private void CreatePages(SystemDiagnostics diagnostics, SystemDiagnosticsSnapshot.SnapshotMetadata metadata = null)
        {
            // The desktop image and rectangle are set before the pages are built. Chassis and
            // GraphicsCards receive this instance, and the cropped desktops are only refreshed
            // further down.
            UpdateDesktopSnapshot(diagnostics.VideoWall.DesktopSnapshot);
            DesktopRectangle = diagnostics.VideoWall.VideoWallSize;

            System = new SystemPageViewModel(
                diagnostics.Software.OperatingSystem,
                diagnostics.Hardware.Machine,
                diagnostics.Software.Driver,
                metadata);
            HostMachine = new HostMachinePageViewModel(
                diagnostics.DeviceTree.Chassis.FirstOrDefault()?.Information,
                diagnostics.Hardware.Machine);
            EventLogs = new EventLogPageViewModel(diagnostics.EventLogs);
            Chassis = new ChassisPageViewModel(
                this,
                diagnostics.Hardware.Machine.Motherboard,
                diagnostics.DeviceTree);
            CaptureCards = new CaptureCardPageViewModel(diagnostics.DeviceTree);
            GraphicsCards = new GraphicsCardPageViewModel(
                _applicationService,
                this,
                diagnostics.VideoWall,
                diagnostics.DeviceTree);
            SqxCards = new SqxCardPageViewModel(diagnostics.DeviceTree);

            _navigationChildren = new List<INavigatableViewModel>
            {
                System, HostMachine, EventLogs, Chassis, CaptureCards, GraphicsCards, SqxCards
            };

            // The rule database has to be in place before rules are set up and the first
            // revalidation creates results from it.
            SetRuleDatabase(_settingsService.GetValidationRuleBase());
            SetupValidationRules(_hardwareInformationService);
            RevalidateAndGenerateAlarms();

            // This runs only after the graphics card page exists and DesktopSnapshot and
            // DesktopRectangle hold values for this diagnostics object.
            foreach (var output in GraphicsCards.AllOutputs)
            {
                output.UpdateCroppedDesktop();
            }

            // Tells WPF to query CanExecute again on its bound commands, since the pages that
            // commands work on have just been created.
            CommandManager.InvalidateRequerySuggested();
        }

        private void UpdateDesktopSnapshot(byte[] imageBytes)
        {
            // A null or zero-length array leaves no image, for example when the video wall
            // reported no capture.
            if (imageBytes == null || imageBytes.Length == 0)
            {
                DesktopSnapshot = null;
                return;
            }

            using (var memory = new MemoryStream(imageBytes, 0, imageBytes.Length))
            {
                var image = new BitmapImage();
                image.BeginInit();
                // OnLoad reads the whole image during EndInit, so the stream can be disposed at
                // the end of the using block while the image stays usable.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = memory;
                image.EndInit();
                // Freezing makes the image read-only, which lets WPF use it from threads other
                // than the one that created it.
                image.Freeze();

                DesktopSnapshot = image;
            }
        }

        /// <summary>
        /// Here this only calls Revalidate. It is the step that both CreatePages and
        /// OnDiagnosticsUpdated run once their data is in place.
        /// </summary>
        private void RevalidateAndGenerateAlarms()
        {
            Revalidate();
        }
    }
}
