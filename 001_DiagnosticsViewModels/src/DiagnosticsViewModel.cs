using Diagnostics.Model;
using Diagnostics.Shared.Validation;

namespace Diagnostics.ViewModels
{
    /// <summary>
    /// Base for view models attached to a SystemDiagnostics object. The default update handler does
    /// nothing, so subclasses override it only when they react to new diagnostics.
    /// </summary>
    public abstract class DiagnosticsViewModel : ValidatableViewModel
    {
        /// <summary>
        /// Called when the <see cref="SystemDiagnostics"/> object the <see cref="DiagnosticsViewModel"/> is attached to has been updated.
        /// NOTE TO SUB-CLASS IMPLEMENTATIONS: This method can be called on a non-UI thread; extra care must be
        /// taken to ensure all access to the view model that doing so is thread-safe.
        /// </summary>
        /// <param name="newDiagnostics">The new <see cref="SystemDiagnostics"/> object.</param>
        public virtual void OnDiagnosticsUpdated(SystemDiagnostics newDiagnostics)
        {
            
        }
    }
}
