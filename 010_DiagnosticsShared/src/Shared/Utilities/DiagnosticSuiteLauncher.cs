using System;
using System.Diagnostics;
using System.IO;

namespace Diagnostics.Shared.Utilities
{
    /// <summary>
    /// Starts the diagnostics viewer, Diagnostics.exe, that lies beside the running program: for
    /// this machine (no arguments), a snapshot file (--snapshot file) or a remote machine
    /// (--host name --port basePort). Each returns false when the viewer could not be started.
    /// </summary>
    public static class DiagnosticSuiteLauncher
    {
        public const string ViewerExecutable = "Diagnostics.exe";

        public static bool LaunchLocal()
        {
            return Launch(string.Empty);
        }

        public static bool LaunchClient(string hostName, int basePort)
        {
            return Launch($"--host \"{hostName}\" --port {basePort}");
        }

        public static bool LaunchSnapshot(string fileName)
        {
            return Launch($"--snapshot \"{fileName}\"");
        }

        private static bool Launch(string arguments)
        {
            var viewer = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ViewerExecutable);
            try
            {
                using (var process = Process.Start(new ProcessStartInfo(viewer, arguments) { UseShellExecute = false }))
                {
                    return process != null;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"Failed to launch {viewer} {arguments}: {ex.Message}");
                return false;
            }
        }
    }
}
