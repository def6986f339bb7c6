namespace Diagnostics.ViewModels.Components
{
    using Inspectors.GraphicsCards;
    using Shared.Validation;
    using Shared.Validation.Rules;

    /// <summary>
    ///     Stores the output port diagnostics results for an HDMI output port.
    /// </summary>
    public sealed class HdmiPortDiagnosticsViewModel : PortDiagnosticsViewModel
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="HdmiPortDiagnosticsViewModel" /> class.
        /// </summary>
        /// <param name="portDiagnostics">
        ///     The port diagnostics.
        /// </param>
        public HdmiPortDiagnosticsViewModel(HdmiOutputPortDiagnostics portDiagnostics)
        {
        }

        /// <summary>
        ///     Called when diagnostics are updated.
        /// </summary>
        /// <param name="portDiagnostics">
        ///     The port diagnostics.
        /// </param>
        public void OnDiagnosticsUpdated(HdmiOutputPortDiagnostics portDiagnostics)
        {
        }
    }
}
