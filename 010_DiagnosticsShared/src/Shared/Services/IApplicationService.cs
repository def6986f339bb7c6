using System.Windows.Threading;

namespace Diagnostics.Shared.Services
{
    /// <summary>
    /// The running application as the view models see it.
    /// </summary>
    public interface IApplicationService
    {
        /// <summary>
        /// The dispatcher of the UI thread.
        /// </summary>
        Dispatcher Dispatcher { get; }

        /// <summary>
        /// Whether the system blueprint (the desktop with its outputs) is shown.
        /// </summary>
        bool IsSystemBlueprintVisible { get; }
    }
}
