using System;
using System.Net.Sockets;
using System.ServiceModel;
using Diagnostics.Inspectors;
using Diagnostics.Model;
using Diagnostics.Model.Snapshots;

namespace Diagnostics.Services
{
    /// <summary>
    /// Where the viewer's diagnostics come from, chosen by its arguments (those that
    /// DiagnosticSuiteLauncher passes): none for this machine, collected in-process;
    /// "--snapshot file" for a snapshot file, shown as it is; "--host name --port basePort" for a
    /// remote machine, through a WCF client of its IDiagnosticsService.
    /// </summary>
    public sealed class DiagnosticsSource : IDisposable
    {
        private readonly Func<SystemDiagnostics> fetch;
        private readonly IDisposable owner;

        private DiagnosticsSource(Func<SystemDiagnostics> fetch, IDisposable owner, bool isLocal, SystemDiagnosticsSnapshot snapshot)
        {
            this.fetch = fetch;
            this.owner = owner;
            IsLocal = isLocal;
            Snapshot = snapshot;
        }

        /// <summary>
        /// Whether the diagnostics are this machine's.
        /// </summary>
        public bool IsLocal { get; }

        /// <summary>
        /// The snapshot a snapshot file holds; null for a machine, whose diagnostics refresh.
        /// </summary>
        public SystemDiagnosticsSnapshot Snapshot { get; }

        public static DiagnosticsSource FromArguments(string[] args)
        {
            if (args.Length == 0)
            {
                var inspector = new SystemInspector();
                return new DiagnosticsSource(inspector.Collect, inspector, true, null);
            }
            if (args.Length == 2 && args[0] == "--snapshot")
            {
                var snapshot = SnapshotFile.Load(args[1]);
                return new DiagnosticsSource(() => snapshot.Snapshot, null, false, snapshot);
            }
            if (args.Length == 4 && args[0] == "--host" && args[2] == "--port" && int.TryParse(args[3], out var basePort))
            {
                var factory = new ChannelFactory<IDiagnosticsService>(DiagnosticsService.CreateBinding(), new EndpointAddress(DiagnosticsService.Address(args[1], basePort)));
                return new DiagnosticsSource(() => Fetch(factory), factory, false, null);
            }
            throw new ArgumentException("Usage: Diagnostics [--snapshot <file> | --host <name> --port <basePort>]");
        }

        /// <summary>
        /// The current diagnostics. A remote machine that cannot be reached throws
        /// EndpointNotFoundException, a lost one CommunicationException.
        /// </summary>
        public SystemDiagnostics GetDiagnostics() => fetch();

        public void Dispose() => owner?.Dispose();

        private static SystemDiagnostics Fetch(ChannelFactory<IDiagnosticsService> factory)
        {
            IClientChannel channel = null;
            try
            {
                channel = (IClientChannel)factory.CreateChannel();
                var diagnostics = ((IDiagnosticsService)channel).GetDiagnostics();
                channel.Close();
                return diagnostics;
            }
            catch (SocketException ex)
            {
                // Mono's WCF lets the socket's error through, where .NET's gives the WCF one.
                channel?.Abort();
                var unreachable = ex.SocketErrorCode == SocketError.ConnectionRefused || ex.SocketErrorCode == SocketError.HostNotFound
                    || ex.SocketErrorCode == SocketError.HostUnreachable || ex.SocketErrorCode == SocketError.NetworkUnreachable
                    || ex.SocketErrorCode == SocketError.TimedOut;
                throw unreachable ? new EndpointNotFoundException(ex.Message, ex) : new CommunicationException(ex.Message, ex);
            }
            catch
            {
                channel?.Abort();
                throw;
            }
        }
    }
}
