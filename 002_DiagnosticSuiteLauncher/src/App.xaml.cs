using System.Windows;

namespace DiagnosticSuite.Launcher
{
    /// <summary>
    /// The suite's launcher: its start window offers this machine, a remote server or a snapshot
    /// file, and starts the diagnostics viewer for the choice.
    /// </summary>
    public partial class App : Application
    {
    }
}
