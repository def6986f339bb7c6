using System;
using System.IO;
using Xunit;

// The stand-ins read their files through environment variables of this process, so no two tests
// may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DiagnosticSuite.Tests
{
    /// <summary>
    /// A stand-in's description file, written by a test and named by the stand-in's environment
    /// variable until disposed.
    /// </summary>
    internal sealed class StandInFile : IDisposable
    {
        private readonly string variable;

        public StandInFile(string variable, string contents)
        {
            this.variable = variable;
            Path = System.IO.Path.GetTempFileName();
            Write(contents);
            Environment.SetEnvironmentVariable(variable, Path);
        }

        public string Path { get; }

        /// <summary>
        /// Replaces the file at once, so that a stand-in reading it meanwhile sees the old or the
        /// new contents, never a part.
        /// </summary>
        public void Write(string contents)
        {
            var next = Path + ".next";
            File.WriteAllText(next, contents);
            if (File.Exists(Path))
                File.Replace(next, Path, null);
            else
                File.Move(next, Path);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(variable, null);
            File.Delete(Path);
        }
    }
}
