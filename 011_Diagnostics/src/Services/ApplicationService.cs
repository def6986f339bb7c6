using System.Windows.Threading;
using Diagnostics.Shared.Services;
using Diagnostics.ViewModels;
using Diagnostics.ViewModels.Pages;

namespace Diagnostics.Services
{
    /// <summary>
    /// The running viewer: its dispatcher, and whether the window shows the system blueprint (the
    /// desktop with its outputs), which it does on the graphics pages.
    /// </summary>
    public sealed class ApplicationService : IApplicationService
    {
        public ApplicationService(Dispatcher dispatcher)
        {
            Dispatcher = dispatcher;
        }

        public Dispatcher Dispatcher { get; }

        public MainWindowViewModel MainWindow { get; set; }

        public bool IsSystemBlueprintVisible
        {
            get
            {
                var view = MainWindow?.CurrentView;
                return view is GraphicsCardPageViewModel || view is GraphicsCardInformationPageViewModel || view is GraphicsCardOutputInformationPageViewModel;
            }
        }
    }
}
