using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Diagnostics.Model.Exporter;
using Diagnostics.Model.Snapshots;
using Diagnostics.Shared.Commands;
using Diagnostics.Shared.Model.SnapshotComparison;
using Diagnostics.Shared.Services;
using Diagnostics.Shared.Utilities;
using Diagnostics.Shared.Validation;
using Diagnostics.Shared.Validation.Rules;

namespace Diagnostics.ViewModels
{
    /// <summary>
    /// View model for the snapshot comparison page.
    /// </summary>
    public sealed class SnapshotComparerViewModel : ValidatableViewModel
    {
        private readonly IApplicationService _applicationService;
        private readonly ISnapshotsService _snapshotsService;
        private readonly IDialogService _dialogService;
        private readonly SystemDiagnosticsViewModel _currentDiagnostics;

        private SnapshotDescriptor _selectedDescriptor;
        private SnapshotComparisonReport _comparisonResult;
        /// <summary>
        /// Counts operations started by PerformBackgroundOperation that have not finished yet.
        /// Every command's CanExecute requires it to be zero, so delete, open, save and create are
        /// all unavailable while any operation runs.
        /// </summary>
        private int _backgroundOperationCount;

        /// <summary>
        /// Initializes a new instance of the <see cref="SnapshotComparerViewModel"/> class.
        /// </summary>
        /// <param name="applicationService">The application service instance.</param>
        /// <param name="snapshotsService">The snapshots service instance.</param>
        /// <param name="dialogService">The dialog service instance.</param>
        /// <param name="settingsService">The settings service instance.</param>
        /// <param name="currentDiagnostics">The current diagnostics.</param>
        public SnapshotComparerViewModel(IApplicationService applicationService, ISnapshotsService snapshotsService, IDialogService dialogService, ISettingsService settingsService, SystemDiagnosticsViewModel currentDiagnostics)
        {
            if (applicationService == null)
                throw new ArgumentNullException("applicationService");
            if (snapshotsService == null)
                throw new ArgumentNullException("snapshotsService");
            if (dialogService == null)
                throw new ArgumentNullException("dialogService");
            if (settingsService == null)
                throw new ArgumentNullException("settingsService");
            if (currentDiagnostics == null)
                throw new ArgumentNullException("currentDiagnostics");

            _applicationService = applicationService;
            _snapshotsService = snapshotsService;
            _dialogService = dialogService;
            _currentDiagnostics = currentDiagnostics;

            DeleteSnapshotCommand = new RelayCommand(DeleteSnapshotExecuted, DeleteSnapshotCanExecute);
            OpenSnapshotCommand = new RelayCommand(OpenSnapshotExecuted, OpenSnapshotCanExecute);
            SaveSnapshotCommand = new RelayCommand(SaveSnapshotExecuted, SaveSnapshotCanExecute);
            CreateSnapshotCommand = new RelayCommand(CreateSnapshotExecuted, CreateSnapshotCanExecute);

            // The rule database is set before Revalidate because results are built from it through
            // CreateResultForRule.
            SetRuleDatabase(settingsService.GetValidationRuleBase());
            Revalidate();

            // UpdateDescriptorsList selects the newest descriptor, and the SelectedSnapshot setter
            // starts a comparison. Construction therefore already compares the live diagnostics
            // with the newest stored snapshot. With no snapshots the selection stays null and only
            // validation runs, which gives NoSnapshotSelected.
            Snapshots = new ObservableCollection<SnapshotDescriptor>();
            UpdateDescriptorsList();
        }

        public RelayCommand DeleteSnapshotCommand
        {
            get;
        }
        public RelayCommand OpenSnapshotCommand
        {
            get;
        }
        public RelayCommand SaveSnapshotCommand
        {
            get;
        }
        public RelayCommand CreateSnapshotCommand
        {
            get;
        }

        public ObservableCollection<SnapshotDescriptor> Snapshots
        {
            get;
        }

        /// <summary>
        /// Gets or sets the current comparison baseline.
        /// </summary>
        public SnapshotDescriptor SelectedSnapshot
        {
            get
            {
                return _selectedDescriptor;
            }
            set
            {
                // The comparison also runs when the same value is assigned again while no result
                // exists. For example, assigning null on an empty list leaves ChangeAndNotify
                // false, but ComparisonResult is null, so validation still runs.
                if (ChangeAndNotify(ref _selectedDescriptor, value) || ComparisonResult == null)
                {
                    PerformComparison(value);
                    UpdateCommands();
                }
            }
        }

        public int BackgroundOperationCount
        {
            get
            {
                return _backgroundOperationCount;
            }
            private set
            {
                // IsPerformingComparison and every command's CanExecute are derived from this
                // count, so their change notifications have to be raised here.
                if (ChangeAndNotify(ref _backgroundOperationCount, value))
                {
                    OnNamedPropertyChanged("IsPerformingComparison");
                    UpdateCommands();
                }
            }
        }

        public bool IsPerformingComparison
        {
            get
            {
                return BackgroundOperationCount != 0;
            }
        }
        public bool IsComparisonValid
        {
            get
            {
                return ComparisonResult != null;
            }
        }

        /// <summary>
        /// Gets or sets the snapshot comparison result.
        /// </summary>
        public SnapshotComparisonReport ComparisonResult
        {
            get
            {
                return _comparisonResult;
            }
            private set
            {
                // IsComparisonValid is derived from this result, so its change notification has to
                // be raised here.
                if (ChangeAndNotify(ref _comparisonResult, value))
                    OnNamedPropertyChanged("IsComparisonValid");
            }
        }

        private void PerformComparison(SnapshotDescriptor descriptor)
        {
            // The old result is cleared synchronously on the dispatcher before any new work
            // starts, so bindings never pair the previous baseline's result with the new
            // selection.
            _applicationService.Dispatcher.Invoke(() => ComparisonResult = null);

            // If the descriptor has been deleted we don't need to do anything, but we do need to re-validate.
            if (descriptor == null)
            {
                PerformValidation();
                return;
            }

            // The comparison runs off the UI thread, and every write to ComparisonResult is
            // marshalled back through the dispatcher.
            PerformBackgroundOperation(() =>
            {
                // The finally block revalidates on both the success and the failure path, so the
                // validation result always follows the latest report.
                try
                {
                    // Create the comparer.
                    var comparer = new SnapshotComparer();

                    // Get the other snapshot that we are comparing with.
                    var comparingSnapshot = _currentDiagnostics.CurrentDiagnostics;
                    // The live diagnostics are the first argument and the stored baseline is the
                    // second.
                    var baselineSnapshot = _snapshotsService.GetSnapshot(descriptor);

                    // Perform the comparison. A result for a snapshot that is no longer selected
                    // is dropped, so a slower earlier comparison cannot overwrite a newer one.
                    var comparisonResult = comparer.CompareSnapshots(comparingSnapshot, baselineSnapshot.Snapshot);
                    _applicationService.Dispatcher.Invoke(() => { if (descriptor == _selectedDescriptor) ComparisonResult = comparisonResult; });
                }
                catch (Exception ex)
                {
                    // Store a comparison report representing the failure.
                    Trace.WriteLine("Failed to perform snapshot comparison");
                    Trace.WriteLine(ex.ToString());

                    // The failure report carries an empty change list, so consumers can enumerate
                    // HardwareChanges without a null check. Its non-null Failure makes
                    // PerformValidation report FailedToPerformSnapshotComparison.
                    var comparisonResult = new SnapshotComparisonReport
                    {
                        HardwareChanges = new System.Collections.Generic.List<SnapshotHardwareChange>(),
                        Failure = ex
                    };
                    _applicationService.Dispatcher.Invoke(() => { if (descriptor == _selectedDescriptor) ComparisonResult = comparisonResult; });
                }
                finally
                {
                    // Re-validate based on new results.
                    _applicationService.Dispatcher.Invoke(PerformValidation);
                }
            });
        }

        /// <summary>
        /// The count is raised synchronously on the dispatcher before the task starts, so it is
        /// already non-zero when this method returns. For example, it goes from 0 to 1 here and
        /// back to 0 when the action ends. An action that throws is traced and its error shown.
        /// </summary>
        private void PerformBackgroundOperation(Action action)
        {
            _applicationService.Dispatcher.Invoke(() => BackgroundOperationCount++);

            Task.Run(() =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Failed to perform snapshot operation");
                    Trace.WriteLine(ex.ToString());
                    _applicationService.Dispatcher.Invoke(() => MessageBox.Show(ex.Message, "Snapshots"));
                }
                finally
                {
                    // The decrement sits in finally, so an action that throws still releases its
                    // count.
                    _applicationService.Dispatcher.Invoke(() => BackgroundOperationCount--);
                }
            });
        }
        private void UpdateDescriptorsList()
        {
            // The list is rebuilt from the service each time rather than patched, so created and
            // deleted snapshots are both reflected.
            Snapshots.Clear();
            foreach (var desc in _snapshotsService.GetSnapshotDescriptions())
            {
                Snapshots.Add(desc);
            }

            // Find the most recentlty created, and select it.
            SelectedSnapshot = Snapshots
                .OrderByDescending(descriptor => descriptor.CreationDate)
                .FirstOrDefault();
        }
        private void UpdateCommands()
        {
            OpenSnapshotCommand.RaiseCanExecuteChangedEvent();
            DeleteSnapshotCommand.RaiseCanExecuteChangedEvent();
            SaveSnapshotCommand.RaiseCanExecuteChangedEvent();
            CreateSnapshotCommand.RaiseCanExecuteChangedEvent();
        }
        /// <summary>
        /// The order of the checks matters. A missing result comes first, then a failed report is
        /// caught before HasDifferences is read.
        /// </summary>
        private void PerformValidation()
        {
            // If there has been no comparison done, no snapshot is selected.
            if (ComparisonResult == null)
            {
                ValidationResult = CreateResultForRule(ValidationRule.NoSnapshotSelected);
                return;
            }

            // If there is a failure, we've failed to perform comparison.
            if (ComparisonResult.Failure != null)
            {
                ValidationResult = CreateResultForRule(ValidationRule.FailedToPerformSnapshotComparison);
                return;
            }

            // If there are differences between the snapshot, we have warnings.
            if (ComparisonResult.HasDifferences)
            {
                ValidationResult = CreateResultForRule(ValidationRule.SnapshotHasDifferences);
                return;
            }

            // Otherwise, the snapshot has no differences.
            ValidationResult = CreateResultForRule(ValidationRule.SnapshotIsIdentical);
        }

        private async void DeleteSnapshotExecuted(object param)
        {
            // Nothing is deleted without a selection and a confirmed prompt.
            if (_selectedDescriptor == null || !await _dialogService.PromptToDeleteSnapshot())
                return;

            PerformBackgroundOperation(() =>
            {
                // SelectedSnapshot is read when the task runs, not when the command was invoked.
                // The list is refreshed even when the delete fails.
                try { _snapshotsService.DeleteSnapshot(SelectedSnapshot); }
                finally { _applicationService.Dispatcher.Invoke(UpdateDescriptorsList); }
            });
        }
        private bool DeleteSnapshotCanExecute(object param)
        {
            return _backgroundOperationCount == 0 && _selectedDescriptor != null;
        }

        private void OpenSnapshotExecuted(object param)
        {
            if (_selectedDescriptor == null)
                return;

            DiagnosticSuiteLauncher.LaunchSnapshot(_selectedDescriptor.FileName);
        }
        private bool OpenSnapshotCanExecute(object param)
        {
            return _backgroundOperationCount == 0 && _selectedDescriptor != null;
        }

        private void SaveSnapshotExecuted(object param)
        {
            if (_selectedDescriptor == null)
                return;

            // The descriptor is captured before the modal dialog, so the background export uses
            // the selection from the moment the command ran.
            var descriptor = _selectedDescriptor;
            // FilterIndex is 1-based, so 1 selects the snapshot file filter.
            var saveSnapshotDialog = new SaveFileDialog
            {
                Filter = "Snapshot Files (*.snpx)|*.snpx|" +
                         "All Files (*.*)|*.*",
                FilterIndex = 1,
            };

            if (saveSnapshotDialog.ShowDialog() == DialogResult.OK)
            {
                PerformBackgroundOperation(() =>
                {
                    var snapshot = _snapshotsService.GetSnapshot(descriptor);
                    var exporter = new SnapshotExporter();
                    exporter.ExportFile(snapshot, saveSnapshotDialog.FileName);
                });
            }
        }
        private bool SaveSnapshotCanExecute(object param)
        {
            return _backgroundOperationCount == 0 && _selectedDescriptor != null;
        }

        private async void CreateSnapshotExecuted(object param)
        {
            if (!await _dialogService.PromptToCreateSnapshot())
                return;

            PerformBackgroundOperation(() =>
            {
                // After storing, the refreshed list selects the descriptor with the latest
                // CreationDate and compares against it; it is refreshed even when storing fails.
                try { _snapshotsService.StoreCurrentSnapshot(); }
                finally { _applicationService.Dispatcher.Invoke(UpdateDescriptorsList); }
            });
        }
        private bool CreateSnapshotCanExecute(object param)
        {
            return _backgroundOperationCount == 0;
        }
    }
}
