/*
 * Builds the launcher window and gives its view model a dialog coordinator themed with the
 * application's resources. It calls CleanUp when the window closes, which stops the view model's
 * background timers.
 */
using System;
using DiagnosticSuite.Launcher.ViewModels;
using System.Windows;
using DiagnosticSuite.Launcher.Utilities;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace DiagnosticSuite.Launcher.Views
{
    public partial class MainWindow : MetroWindow
    {
        public MainWindow()
        {
            InitializeComponent();

            var coordinator = new ThemeableDialogCoordinator(Application.Current.Resources, DialogCoordinator.Instance);

            DataContext = new MainWindowViewModel(coordinator);
        }

        protected override void OnClosed(EventArgs e)
        {
            (DataContext as MainWindowViewModel)?.CleanUp();

            base.OnClosed(e);
        }
    }
}
