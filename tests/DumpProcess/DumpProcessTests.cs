/*
 * Runs DumpProcess.exe against a live sleep process and reads the written minidump through its
 * header. It then checks that bad arguments and a failing dump both end with exit code 1 and the
 * failure message.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

namespace DiagnosticSuite.Tests.DumpProcess
{
    public class DumpProcessTests
    {
        [Fact]
        public void WritesAMiniDumpHoldingTheTargetsMemory()
        {
            // The sleep's argument is its marker: it lies in the target's stack.
            var marker = "30." + DateTime.Now.Ticks % 1000000000;
            // The target is killed in finally whether or not the dump succeeded.
            var output = Path.GetTempFileName();
            using (var target = Process.Start(new ProcessStartInfo("sleep", marker) { UseShellExecute = false }))
            {
                try
                {
                    var (exitCode, _) = ProgramRunner.Run("DumpProcess.exe", $"--pid {target.Id} --output \"{output}\"");
                    Assert.Equal(0, exitCode);
                }
                finally
                {
                    target.Kill();
                }
            }

            var dump = File.ReadAllBytes(output);
            File.Delete(output);
            Assert.Equal("MDMP", Encoding.ASCII.GetString(dump, 0, 4));
            // The header's stream directory offset sits at byte 12. The first directory entry's
            // type must be 5, and its data offset, 8 bytes into the entry, points at the memory
            // list, whose first 4 bytes count the ranges.
            var directoryRva = BitConverter.ToInt32(dump, 12);
            Assert.Equal(5, BitConverter.ToInt32(dump, directoryRva)); // MemoryListStream
            var listRva = BitConverter.ToInt32(dump, directoryRva + 8);
            Assert.True(BitConverter.ToInt32(dump, listRva) > 0);
            // Finding the marker text shows that the dump holds the target's memory and not just
            // its header.
            Assert.Contains(marker, Encoding.ASCII.GetString(dump));
        }

        /// <summary>
        /// "abc" does not parse as a process id, while 2147483647 parses but the dump fails; both
        /// must give exit code 1 and the failure message.
        /// </summary>
        [Theory]
        [InlineData("--pid abc --output dump.dmp")]
        [InlineData("--pid 2147483647 --output dump.dmp")]
        public void FailsWithTheMessageOnBadArgumentsOrADumpThatFails(string arguments)
        {
            var (exitCode, output) = ProgramRunner.Run("DumpProcess.exe", arguments);

            Assert.Equal(1, exitCode);
            Assert.Contains("Failed to create mini dump", output);
        }
    }
}
