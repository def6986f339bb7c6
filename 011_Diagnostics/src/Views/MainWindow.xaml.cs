/*
 * Window code-behind that passes the navigation's selection on to the main view model.
 */
using System.Windows;
using Diagnostics.Shared.Navigation;
using Diagnostics.ViewModels;

namespace Diagnostics.Views
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A page picked in the navigation becomes the current view.
        /// </summary>
        private void OnNavigationSelected(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Leaves the current view unchanged if the pick is not a navigatable page or the data
            // context is not the main view model.
            if (DataContext is MainWindowViewModel main && e.NewValue is INavigatableViewModel page)
            {
                main.CurrentView = page;
            }
        }
    }
}
