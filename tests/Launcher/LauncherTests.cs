/*
 * Tests the launcher's connection history and how it starts the viewer. The history test rereads
 * the file through a fresh ConnectionHistory after each change, so each check sees what was
 * written back rather than the list held in memory. The launch test puts an executable shell
 * script where the viewer is expected and lets the three launch methods start it. It then compares
 * the argument lines that the script appends to a temporary file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Diagnostics.Shared.Utilities;
using DiagnosticSuite.Launcher.Models;
using Xunit;

namespace DiagnosticSuite.Tests.Launcher
{
    public class LauncherTests
    {
        [Fact]
        public void TheConnectionHistoryIsReadNewestFirstKeptWithoutRepeatsClearedAndWrittenBack()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, @"<?xml version=""1.0""?>
<ConnectionHistory>
  <Server Host=""wall-a"" Port=""8000"" Date=""2026-01-01T10:00:00"" />
  <Server Host=""wall-b"" Port=""8100"" Date=""2026-03-01T10:00:00"" />
</ConnectionHistory>");

            var history = new ConnectionHistory(file);
            // The file lists wall-a (January) before wall-b (March), so the reversed order shows
            // that entries come out newest first.
            Assert.Equal(new[] { "wall-b", "wall-a" }, history.HistoryEntries.Select(entry => entry.HostName));

            history.AddToLog(new RemoteHostEntry { HostName = "WALL-A", BasePort = 8000, Date = DateTime.Now });
            history.AddToLog(new RemoteHostEntry { HostName = "wall-a", BasePort = 9000, Date = new DateTime(2026, 6, 1) });
            // The count of 3 shows how repeats are matched. WALL-A 8000 replaces wall-a 8000, so
            // the host is compared without case. wall-a 9000 is kept beside it, so the port counts
            // too.
            Assert.Equal(3, new ConnectionHistory(file).HistoryEntries.Count);
            Assert.Equal(("wall-a", 9000), new ConnectionHistory(file).HistoryEntries.Select(entry => (entry.HostName, entry.BasePort)).First());

            history.Clear();
            Assert.Empty(new ConnectionHistory(file).HistoryEntries);
            File.Delete(file);
        }

        /// <summary>
        /// The viewer beside the tests is replaced, for the test, by a script that records its
        /// arguments.
        /// </summary>
        [Fact]
        public void TheLauncherStartsTheViewerWithTheArgumentsOfEachForm()
        {
            var viewer = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DiagnosticSuiteLauncher.ViewerExecutable);
            var aside = viewer + ".aside";
            var recorded = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".args");
            if (File.Exists(viewer))
                File.Move(viewer, aside);
            try
            {
                // With the viewer moved aside there is nothing to start, so LaunchLocal must
                // report failure rather than throw.
                Assert.False(DiagnosticSuiteLauncher.LaunchLocal());

                // Each run appends one line holding every argument in angle brackets, so the lines
                // show how the arguments were split. A run with no arguments writes "<>".
                File.WriteAllText(viewer, $"#!/bin/sh\n{{ printf '<%s>' \"$@\"; echo; }} >> {recorded}\n");
                // The script needs the executable bit before the launcher can start it, so chmod
                // must finish first.
                Process.Start("chmod", $"+x \"{viewer}\"").WaitForExit();
                Assert.True(DiagnosticSuiteLauncher.LaunchLocal());
                Assert.True(DiagnosticSuiteLauncher.LaunchSnapshot("/tmp/wall one.snpx"));
                Assert.True(DiagnosticSuiteLauncher.LaunchClient("wall-a", 8100));

                // SpinUntil returns false on timeout instead of throwing, so a missing line shows
                // up as the assertion below failing.
                SpinWait.SpinUntil(() => File.Exists(recorded) && File.ReadAllLines(recorded).Length == 3, TimeSpan.FromSeconds(10));
                // The three launches run side by side and may write in any order, so the lines are
                // sorted by ordinal order first. '-' sorts below '>' and 'h' below 's', which
                // gives host, snapshot, then the empty line. The snapshot path, space included,
                // arrives as one argument.
                Assert.Equal(new[] { "<--host><wall-a><--port><8100>", "<--snapshot></tmp/wall one.snpx>", "<>" }, File.ReadAllLines(recorded).OrderBy(line => line, StringComparer.Ordinal));
            }
            finally
            {
                // The script is always removed, and any viewer that was moved aside is put back,
                // even when an assertion fails.
                File.Delete(viewer);
                if (File.Exists(aside))
                    File.Move(aside, viewer);
                File.Delete(recorded);
            }
        }
    }
}
