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

        public void Write(string contents) => File.WriteAllText(Path, contents);

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(variable, null);
            File.Delete(Path);
        }
    }
}
