using System;
using System.Threading.Tasks;
using System.Windows;
using Diagnostics.Services;
using Diagnostics.ViewModels;
using Diagnostics.Views;

namespace Diagnostics
{
    /// <summary>
    /// The diagnostics viewer: Diagnostics.exe shows this machine, "--snapshot file" a snapshot
    /// file, "--host name --port basePort" a remote machine (the arguments of
    /// DiagnosticSuiteLauncher). It creates the services and the main window's view model, shows
    /// the first diagnostics, then refreshes a machine's every RefreshDelay: they are fetched off the
    /// UI thread and handed to the view models on it.
    /// </summary>
    public partial class App : Application
    {
        private readonly SettingsService settingsService = new SettingsService();
        private readonly SnapshotsService snapshotsService = new SnapshotsService();
        private readonly HardwareInformationService hardwareInformationService = new HardwareInformationService();
        private ApplicationService applicationService;
        private MainWindowViewModel mainWindowViewModel;
        private DiagnosticsSource source;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            applicationService = new ApplicationService(Dispatcher);
            mainWindowViewModel = new MainWindowViewModel(applicationService, new DialogService(), settingsService, snapshotsService);
            applicationService.MainWindow = mainWindowViewModel;
            MainWindow = new MainWindow { DataContext = mainWindowViewModel };
            MainWindow.Show();
            ShowDiagnostics(e.Args);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            source?.Dispose();
            base.OnExit(e);
        }

        private async void ShowDiagnostics(string[] args)
        {
            try
            {
                source = DiagnosticsSource.FromArguments(args);
                var diagnostics = await Task.Run(() => source.GetDiagnostics());
                snapshotsService.CurrentDiagnostics = diagnostics;
                var systemDiagnostics = source.Snapshot != null
                    ? new SystemDiagnosticsViewModel(settingsService, hardwareInformationService, applicationService, source.Snapshot)
                    : new SystemDiagnosticsViewModel(settingsService, hardwareInformationService, applicationService, diagnostics);
                mainWindowViewModel.SetCurrentDiagnostics(systemDiagnostics, source.IsLocal);

                // A snapshot file is shown as it is; a machine's diagnostics refresh.
                while (source.Snapshot == null)
                {
                    await Task.Delay(settingsService.GetRefreshDelay());
                    var next = await Task.Run(() => source.GetDiagnostics());
                    snapshotsService.CurrentDiagnostics = next;
                    systemDiagnostics.OnDiagnosticsUpdated(next);
                }
            }
            catch (Exception ex)
            {
                mainWindowViewModel.CurrentError = new ErrorViewModel(ex);
            }
        }
    }
}
