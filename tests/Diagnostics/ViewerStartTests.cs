/*
 * Builds the viewer's DiagnosticsSource from command-line arguments and checks each kind. No
 * arguments read this machine, --snapshot reads a saved file, and --host with --port read a
 * collector over the network. Machine and card readings come from text written under the
 * HWMONITOR_MACHINE and RGBEASY_CARD names. Each source is disposed before its file or server goes
 * away.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using Diagnostics.Model;
using Diagnostics.Model.Snapshots;
using Diagnostics.Services;
using Diagnostics.ViewModels;
using Xunit;

namespace DiagnosticSuite.Tests.Diagnostics
{
    /// <summary>
    /// The viewer's start, from its arguments to the diagnostics of their source.
    /// </summary>
    public class ViewerStartTests
    {
        [Fact]
        public void NoArgumentsShowThisMachine()
        {
            using (new StandInFile("HWMONITOR_MACHINE", CollectorTests.Machine))
            using (var source = DiagnosticsSource.FromArguments(new string[0]))
            {
                var diagnostics = source.GetDiagnostics();

                Assert.True(source.IsLocal);
                Assert.Null(source.Snapshot);
                // The computer name comes from the environment, while 2400 is the left fan speed
                // the test expects from CollectorTests.Machine.
                Assert.Equal(Environment.MachineName, diagnostics.Hardware.Machine.ComputerName);
                Assert.Equal(2400f, diagnostics.DeviceTree.Chassis[0].LeftFanSpeed);
            }
        }

        [Fact]
        public void ASnapshotArgumentShowsTheFile()
        {
            var file = Path.GetTempFileName();
            var snapshot = new SystemDiagnosticsSnapshot
            {
                Snapshot = SnapshotTests.Diagnostics(new SqxCardDiagnostics { CardName = "SQX" }),
                MetaData = new SystemDiagnosticsSnapshot.SnapshotMetadata { CreatedWith = "test", CreationTime = DateTime.Now },
            };
            // The snapshot is saved before the source is created, and the file is deleted only
            // after the using block has disposed the source that read it.
            SnapshotFile.Save(snapshot, file);

            using (var source = DiagnosticsSource.FromArguments(new[] { "--snapshot", file }))
            {
                Assert.False(source.IsLocal);
                Assert.Equal("test", source.Snapshot.MetaData.CreatedWith);
                Assert.Equal("SQX", source.GetDiagnostics().DeviceTree.Cards.Single().CardName);
            }
            File.Delete(file);
        }

        [Fact]
        public void HostAndPortArgumentsShowTheRemoteMachine()
        {
            using (var machine = new StandInFile("HWMONITOR_MACHINE", CollectorTests.Machine))
            using (var card = new StandInFile("RGBEASY_CARD", CollectorTests.Card))
            {
                var port = CollectorTests.FreePort();
                // The server gets the paths of both data files and is killed in finally, so a
                // failed assert does not leave it running.
                var server = CollectorTests.StartServer(port, machine.Path, card.Path);
                try
                {
                    // The host is this machine's own name and the port is the one the server was
                    // just started on.
                    using (var source = DiagnosticsSource.FromArguments(new[] { "--host", Dns.GetHostName(), "--port", port.ToString() }))
                    {
                        Assert.False(source.IsLocal);
                        Assert.Equal(2400f, source.GetDiagnostics().DeviceTree.Chassis[0].LeftFanSpeed);
                    }
                }
                finally
                {
                    server.Kill();
                    server.Dispose();
                }
            }
        }

        [Fact]
        public void ARemotePortWhereNothingListensFailsToConnect()
        {
            // Creating the source does not connect: the EndpointNotFoundException comes only from
            // GetDiagnostics, and ErrorViewModel turns it into the heading the user sees.
            using (var source = DiagnosticsSource.FromArguments(new[] { "--host", Dns.GetHostName(), "--port", CollectorTests.FreePort().ToString() }))
            {
                var error = Assert.Throws<EndpointNotFoundException>(() => source.GetDiagnostics());

                Assert.Equal("Failed to Connect", new ErrorViewModel(error).ErrorHeading);
            }
            // --port without a value is rejected by FromArguments itself with ArgumentException.
            Assert.Throws<ArgumentException>(() => DiagnosticsSource.FromArguments(new[] { "--port" }));
        }
    }
}
