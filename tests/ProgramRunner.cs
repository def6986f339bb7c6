/*
 * Starts a program that sits beside the test binaries, with standard output and standard error
 * redirected. When the tests themselves run under Mono, the program is started as an argument to
 * mono. Run waits for the program to end and returns its exit code and standard output.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace DiagnosticSuite.Tests
{
    /// <summary>
    /// Runs a program built beside the tests, under Mono where the tests run under Mono.
    /// </summary>
    internal static class ProgramRunner
    {
        public static Process Start(string exe, string arguments, Action<ProcessStartInfo> configure = null)
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe);
            // Mono.Runtime is a type that only Mono defines.
            var onMono = Type.GetType("Mono.Runtime") != null;
            // Under Mono the path is quoted, so a directory with spaces stays a single argument
            // ahead of the caller's arguments.
            var info = new ProcessStartInfo(onMono ? "mono" : path, onMono ? $"\"{path}\" {arguments}" : arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // The caller may change the start info, for example its environment, after the
            // defaults are set.
            configure?.Invoke(info);
            return Process.Start(info);
        }

        public static (int ExitCode, string Output) Run(string exe, string arguments)
        {
            using (var process = Start(exe, arguments))
            {
                var output = process.StandardOutput.ReadToEnd();
                // Standard error is read to the end and dropped; only standard output is returned.
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output);
            }
        }
    }
}
