/*
 * The two launcher screens: choosing a start option or choosing a server.
 */
namespace DiagnosticSuite.Launcher.Enums
{
    public enum LauncherGuiState
    {
        SelectingOption,
        SelectingServer
    }
}
