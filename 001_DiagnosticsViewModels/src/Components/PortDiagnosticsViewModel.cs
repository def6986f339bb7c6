/*
 * Serves as an empty abstract base that only derived classes can construct.
 */
using Diagnostics.Model;
using Diagnostics.Shared.Validation;

namespace Diagnostics.ViewModels.Components
{
    public abstract class PortDiagnosticsViewModel : ValidatableViewModel
    {
        protected PortDiagnosticsViewModel()
        {
        }
    }
}
