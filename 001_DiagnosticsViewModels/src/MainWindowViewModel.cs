using System;
using System.Collections.ObjectModel;
using Diagnostics.Model.Snapshots;
using Diagnostics.Resources;
using Diagnostics.Shared.Navigation;
using Diagnostics.Shared.Services;
using Diagnostics.Shared.ViewModel;

namespace Diagnostics.ViewModels
{
    /// <summary>
    /// Represents the view model for the main window.
    /// </summary>
    public sealed class MainWindowViewModel : ViewModel
    {
        #region Fields

        private readonly IApplicationService _applicationService;
        private readonly IDialogService _dialogService;
        private readonly ISettingsService _settingsService;
        private readonly ISnapshotsService _snapshotsService;
        
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MainWindowViewModel"/> class.
        /// </summary>
        /// <param name="applicationService">The underlying application service that's being used.</param>
        /// <param name="dialogService">The dialog service.</param>
        /// <param name="settingsService">The settings service.</param>
        public MainWindowViewModel(IApplicationService applicationService, IDialogService dialogService, ISettingsService settingsService, ISnapshotsService snapshotService)
        {
            if (applicationService == null)
            {
                throw new ArgumentNullException(nameof(applicationService));
            }

            if (dialogService == null)
            {
                throw new ArgumentNullException(nameof(dialogService));
            }

            if (settingsService == null)
            {
                throw new ArgumentNullException(nameof(settingsService));
            }

            if (snapshotService == null)
            {
                throw new ArgumentNullException(nameof(snapshotService));
            }

            _applicationService = applicationService;
            _dialogService = dialogService;
            _settingsService = settingsService;
            _snapshotsService = snapshotService;

            // The collection is created once and only cleared and refilled afterwards, so views
            // bound to it keep the same instance.
            NavigationBreadcrumbs = new ObservableCollection<INavigatableViewModel>();

            // Settings gets this window view model so that saving can push new rules to the
            // current diagnostics and snapshot comparer.
            Settings = new SettingsViewModel(this, settingsService);
        }

        /// <summary>
        /// Gets whether the OEM_SYSTEM_TAG compiler constant is set correctly.
        /// </summary>
        public bool IsOemSystemTagValid =>
            (Strings.HeadingText != "OEM_SYSTEM_TAG Diagnostics") && (Strings.HeadingText != " Diagnostics");

        /// <summary>
        /// Gets or sets the current view.
        /// </summary>
        public INavigatableViewModel CurrentView
        {
            get { return _currentView; }
            set
            {
                // Null is ignored silently rather than stored, so once a view is set, CurrentView
                // is never null again.
                if (value == null)
                {
                    // don't allow null to be set...
                    return;
                }

                // The previous view is captured before the swap so that its IsCurrentView flag can
                // be cleared afterwards.
                var previousView = _currentView;
                
                // Flags and breadcrumbs update only on a real change. Setting the same view again
                // does nothing.
                if (ChangeAndNotify(ref _currentView, value))
                {
                    if (previousView != null)
                    {
                        previousView.IsCurrentView = false;
                    }
                    _currentView.IsCurrentView = true;

                    UpdateBreadcrumbs();
                }
            }
        }

        /// <summary>
        /// Gets a list of the breadcrumbs that should be shown for the current view.
        /// </summary>
        public ObservableCollection<INavigatableViewModel> NavigationBreadcrumbs { get; }

        /// <summary>
        /// Gets the view model corresponding to the settings user control.
        /// </summary>
        public SettingsViewModel Settings { get; }

        /// <summary>
        /// Gets or sets the current error.
        /// </summary>
        public ErrorViewModel CurrentError
        {
            get { return _currentError; }
            set
            {
                // An error and a diagnostics view are exclusive. Setting a non-null error drops
                // the current diagnostics, while clearing the error leaves them unchanged.
                if (ChangeAndNotify(ref _currentError, value))
                {
                    if (value != null)
                    {
                        CurrentDiagnostics = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the current diagnostics view model.
        /// </summary>
        public SystemDiagnosticsViewModel CurrentDiagnostics
        {
            get { return _currentDiagnostics; }
            private set
            {
                // New diagnostics navigate to their System view. Setting null leaves CurrentView
                // as it was, because that setter ignores null.
                if (ChangeAndNotify(ref _currentDiagnostics, value))
                {
                    if (value != null)
                    {
                        CurrentView = value.System;
                    }
                }
            }
        }

        /// <summary>
        /// Updates the list of <see cref="NavigationBreadcrumbs"/>.
        /// </summary>
        public void UpdateBreadcrumbs()
        {
            // Without a current view the breadcrumbs are left empty.
            if (CurrentView == null)
            {
                NavigationBreadcrumbs.Clear();
            }
            else
            {
                NavigationBreadcrumbs.Clear();

                INavigatableViewModel vm = CurrentView;

                // The loop walks up the Parent chain from the current view, inserting each node at
                // the front, so the root ends up first. For example, System, then Chassis, then
                // Fan gives [System, Chassis, Fan]. A cycle in the parent links would never end.
                do
                {
                    NavigationBreadcrumbs.Insert(0, vm);
                    vm = vm.Parent;
                } while (vm != null);
            }
        }
        
        /// <summary>
        /// The diagnostics are set first, which also moves CurrentView, and the snapshot comparer
        /// is then rebuilt or removed for the same diagnostics object.
        /// </summary>
        public void SetCurrentDiagnostics(SystemDiagnosticsViewModel newDiagnostics, bool isRunningLocally)
        {
            CurrentDiagnostics = newDiagnostics;

            if (isRunningLocally)
            {
                // Don't use the snapshot feature if we are inspecting a remote machine.
                // Snapshots are only available when we're running locally.
                SnapshotComparer = new SnapshotComparerViewModel(_applicationService, _snapshotsService, 
                    _dialogService, _settingsService, newDiagnostics);
            }
            else
            {
                // Clearing the comparer for remote sessions also hides it through
                // ShowSnapshotComparer.
                SnapshotComparer = null;
            }
        }

        /// <summary>
        /// The comparer's setter raises change notification for this derived flag, because it has
        /// no backing field of its own.
        /// </summary>
        public bool ShowSnapshotComparer => SnapshotComparer != null;

        public SnapshotComparerViewModel SnapshotComparer
        {
            get { return _snapshotComparer; }
            private set
            {
                if (ChangeAndNotify(ref _snapshotComparer, value))
                {
                    // ShowSnapshotComparer is computed from SnapshotComparer, so bindings to it
                    // have to be told explicitly.
                    OnNamedPropertyChanged(nameof(ShowSnapshotComparer));
                }
            }
        }

        #region Backing Fields
        private INavigatableViewModel _currentView;
        private ErrorViewModel _currentError;
        private SystemDiagnosticsViewModel _currentDiagnostics;
        private SnapshotComparerViewModel _snapshotComparer;
        #endregion
    }
}
