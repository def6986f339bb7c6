/*
 * Backs the launcher window. The user can run the viewer locally, open a snapshot file, or switch
 * to the server screen and start a remote viewer against a typed, logged or discovered host. Two
 * timers fill the server screen in the background: one lists computer objects from the directory
 * into NetworkComputers, the other finds diagnostics services by UDP discovery into
 * DiscoveredEntries. Both add items through the UI dispatcher because these collections are bound
 * to the view. A successful launch shuts the launcher down, while a failure shows a message and
 * keeps it open. CleanUp stops the timers when the window closes.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.ServiceModel.Discovery;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using Diagnostics.Shared.Commands;
using Diagnostics.Shared.Utilities;
using Diagnostics.Shared.ViewModel;
using DiagnosticSuite.Launcher.Enums;
using DiagnosticSuite.Launcher.Models;
using MahApps.Metro.Controls.Dialogs;
using Application = System.Windows.Application;
using Timer = System.Threading.Timer;

namespace DiagnosticSuite.Launcher.ViewModels
{
    public class MainWindowViewModel : ViewModel
    {
        #region Constructor

        public MainWindowViewModel(IDialogCoordinator dialogCoordinator)
        {
            _dialogCoordinator = dialogCoordinator;

            RunLocallyCommand = new RelayCommand(RunLocallyExecute);
            ConnectToServerCommand = new RelayCommand(ConnectToServerExecute);
            OpenSnapshotCommand = new RelayCommand(OpenSnapshotExecute);
            BackToStartCommand = new RelayCommand(BackToStartExecute);
            StartRemoteCommand = new RelayCommand(StartRemoteExecute);
            // Its can-execute state depends on HistoryEntries, so ClearHistoryExecute must raise
            // the change event after emptying the list.
            ClearHistoryCommand = new RelayCommand(ClearHistoryExecute, ClearHistoryCanExecute);

            // Constructing the history reads and rewrites the XML file under local application
            // data synchronously, before any timer starts.
            _history = new ConnectionHistory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ConnectionHistory.xml"));

            GuiState = LauncherGuiState.SelectingOption;
            NetworkComputers = new ObservableCollection<string>();
            // This is a copy taken at start-up. Entries that StartRemoteExecute logs later go to
            // the file but not to this collection.
            HistoryEntries = new ObservableCollection<RemoteHostEntry>(_history.HistoryEntries);
            DiscoveredEntries = new ObservableCollection<RemoteHostEntry>();

            // The defaults shown when the user types a host: localhost on port 8000.
            RemoteHost = "localhost";
            RemotePort = 8000;

            // Both timers fire at once and then every second on pool threads. A tick that comes
            // while the callback's previous run still works returns at once, so runs never overlap.
            _networkRefreshTimer = new Timer(RefreshNetworkLoop, null, TimeSpan.Zero, TimeSpan.FromSeconds(1));
            _discoveryTimer = new Timer(RefreshDiscoveryLoop, null, TimeSpan.Zero, TimeSpan.FromSeconds(1));
        }

        #endregion

        #region Commands

        public RelayCommand RunLocallyCommand { get; }
        public RelayCommand ConnectToServerCommand { get; }
        public RelayCommand OpenSnapshotCommand { get; }
        public RelayCommand BackToStartCommand { get; }
        public RelayCommand StartRemoteCommand { get; }
        public RelayCommand ClearHistoryCommand { get; }

        #endregion

        #region Properties

        /// <summary>
        /// Switched between the option screen and the server screen by ConnectToServerExecute and
        /// BackToStartExecute.
        /// </summary>
        public LauncherGuiState GuiState
        {
            get => _guiState;
            set => ChangeAndNotify(ref _guiState, value);
        }

        public string RemoteHost
        {
            get => _remoteHost;
            set => ChangeAndNotify(ref _remoteHost, value);
        }

        public int RemotePort
        {
            get => _remotePort;
            set => ChangeAndNotify(ref _remotePort, value);
        }

        public ObservableCollection<string> NetworkComputers { get; }

        public ObservableCollection<RemoteHostEntry> HistoryEntries { get; }

        public ObservableCollection<RemoteHostEntry> DiscoveredEntries { get; }

        #endregion

        #region Local Methods

        /// <summary>
        /// Disposing stops further ticks. A callback already running may still finish and post to
        /// the dispatcher.
        /// </summary>
        public void CleanUp()
        {
            _networkRefreshTimer?.Dispose();
            _discoveryTimer?.Dispose();
        }

        private void RefreshNetworkLoop(object state)
        {
            // Exchange returns the old flag, so only the caller that sees 0 runs. Each other
            // caller returns while the flag is 1.
            if (Interlocked.Exchange(ref _refreshingNetwork, 1) == 1)
                return;

            try
            {
                // A DirectoryEntry with no path binds to the default root of the current domain.
                // Off a domain, the search throws and the catch below logs it.
                using (var root = new DirectoryEntry())
                using (var searcher = new DirectorySearcher(root, "(objectClass=computer)", new[] { "name" }))
                {
                    // Setting PageSize makes the search paged, so results beyond the server's
                    // per-query limit still arrive, 50 per page.
                    searcher.SizeLimit = 0;
                    searcher.PageSize = 50;

                    using var results = searcher.FindAll();
                    foreach (SearchResult result in results)
                    {
                        // Entries with no name value are skipped.
                        if (result.Properties["name"].Count <= 0)
                            continue;

                        var computerName = (string)result.Properties["name"][0];

                        // Invoke blocks this pool thread for each computer until the UI thread
                        // runs it. The Contains check makes repeated runs add only new names.
                        // Names that leave the directory are never removed.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            if (!NetworkComputers.Contains(computerName))
                                NetworkComputers.Add(computerName);
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is only traced, and the next tick tries again.
                Trace.WriteLine(string.Format("Could not refresh network machines: {0}", ex.Message));
            }
            finally
            {
                // The reset sits in finally, so an exception cannot leave the flag at 1 and stop
                // all later runs.
                Interlocked.Exchange(ref _refreshingNetwork, 0);
            }
        }

        /// <summary>
        /// Each call blocks for up to the 5-second Duration, or less once 25 endpoints have
        /// answered; the ticks of the timer in that time return at once.
        /// </summary>
        private void RefreshDiscoveryLoop(object state)
        {
            if (Interlocked.Exchange(ref _discovering, 1) == 1)
                return;

            try
            {
                // Discovery is sent as UDP multicast to find services of the diagnostics contract.
                using var client = new DiscoveryClient(new UdpDiscoveryEndpoint());
                var criteria = new FindCriteria(typeof(Diagnostics.Services.IDiagnosticsService))
                {
                    Duration = TimeSpan.FromSeconds(5),
                    MaxResults = 25
                };

                foreach (var endpoint in client.Find(criteria).Endpoints)
                {
                    // Host and port come from the endpoint address URI, and Date is the time of
                    // finding.
                    var newHost = new RemoteHostEntry
                    {
                        HostName = endpoint.Address.Uri.Host,
                        BasePort = endpoint.Address.Uri.Port,
                        Date = DateTime.Now,
                    };

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // This is the same key as ConnectionHistory.AddToLog: host name ignoring
                        // case, plus port. For example, Box:8000 and box:8000 are listed once.
                        if (!DiscoveredEntries.Any(server =>
                            string.Equals(server.HostName, newHost.HostName, StringComparison.OrdinalIgnoreCase)
                            && server.BasePort == newHost.BasePort))
                        {
                            DiscoveredEntries.Add(newHost);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("Could not refresh discovered servers: {0}", ex.Message));
            }
            finally
            {
                Interlocked.Exchange(ref _discovering, 0);
            }
        }

        private async void RunLocallyExecute(object parameter)
        {
            // LaunchLocal reports success as a bool, and only success closes the launcher.
            var success = DiagnosticSuiteLauncher.LaunchLocal();

            if (!success)
            {
                await _dialogCoordinator.ShowMessageAsync(this, "Failed to launch", "Failed to launch Diagnostic Suite viewer");
                return;
            }

            Application.Current.Shutdown();
        }

        private void ConnectToServerExecute(object parameter)
        {
            GuiState = LauncherGuiState.SelectingServer;
        }

        private async void OpenSnapshotExecute(object parameter)
        {
            // FilterIndex is 1-based, so the snapshot filter is selected first.
            var openFileDialog = new OpenFileDialog
            {
                Filter = "Snapshot Files (*.snp, *.snpx)|*.snp;*.snpx|All Files (*.*)|*.*",
                FilterIndex = 1,
                CheckFileExists = true,
                Multiselect = false
            };

            // Cancelling the dialog just returns, leaving the launcher open.
            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;

            var success = DiagnosticSuiteLauncher.LaunchSnapshot(openFileDialog.FileName);

            if (!success)
            {
                await _dialogCoordinator.ShowMessageAsync(this, "Failed to launch", "Failed to launch Diagnostic Suite snapshot viewer");
                return;
            }

            Application.Current.Shutdown();
        }

        private void BackToStartExecute(object parameter)
        {
            GuiState = LauncherGuiState.SelectingOption;
        }

        private async void StartRemoteExecute(object parameter)
        {
            // The parameter is an entry from a list when one is picked; otherwise the typed fields
            // apply. Each value falls back on its own: with null it gives RemoteHost and
            // RemotePort, e.g. localhost and 8000. An entry with a null HostName still uses its
            // own port.
            var hostName = (parameter as RemoteHostEntry)?.HostName ?? RemoteHost;
            var basePort = (parameter as RemoteHostEntry)?.BasePort ?? RemotePort;

            // The host is logged before launching, so a failed launch is still recorded. A repeat
            // host/port pair is ignored by AddToLog.
            _history.AddToLog(new RemoteHostEntry { HostName = hostName, BasePort = basePort, Date = DateTime.Now });

            var success = DiagnosticSuiteLauncher.LaunchClient(hostName, basePort);

            if (!success)
            {
                await _dialogCoordinator.ShowMessageAsync(this, "Failed to launch", "Failed to launch Diagnostic Suite remote viewer");
                return;
            }

            Application.Current.Shutdown();
        }

        private void ClearHistoryExecute(object parameter)
        {
            // Both the file-backed history and the bound copy are cleared, since they are separate
            // lists.
            _history.Clear();
            HistoryEntries.Clear();

            ClearHistoryCommand.RaiseCanExecuteChangedEvent();
        }

        private bool ClearHistoryCanExecute(object parameter)
        {
            return HistoryEntries.Any();
        }

        #endregion

        #region Private Members

        private readonly IDialogCoordinator _dialogCoordinator;

        private readonly Timer _networkRefreshTimer;
        private readonly Timer _discoveryTimer;
        /// <summary>
        /// Set to 1 while RefreshNetworkLoop runs; changed only through Interlocked.
        /// </summary>
        private int _refreshingNetwork;
        /// <summary>
        /// Set to 1 while RefreshDiscoveryLoop runs; changed only through Interlocked.
        /// </summary>
        private int _discovering;

        private readonly ConnectionHistory _history;

        private LauncherGuiState _guiState;
        private string _remoteHost;
        private int _remotePort;

        #endregion
    }
}
