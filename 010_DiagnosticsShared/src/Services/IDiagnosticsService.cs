using System;
using System.ServiceModel;
using Diagnostics.Inspectors;
using Diagnostics.Model;

namespace Diagnostics.Services
{
    /// <summary>
    /// The diagnostics of the machine that serves them, for remote viewers.
    /// </summary>
    [ServiceContract]
    public interface IDiagnosticsService
    {
        [OperationContract]
        SystemDiagnostics GetDiagnostics();
    }

    /// <summary>
    /// Serves the diagnostics that the collector gathers on this machine, one call at a time.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public sealed class DiagnosticsService : IDiagnosticsService, IDisposable
    {
        private readonly SystemInspector inspector = new SystemInspector();

        /// <summary>
        /// The binding of the service and its clients: net.tcp without security, with room for
        /// diagnostics that carry a desktop image.
        /// </summary>
        public static NetTcpBinding CreateBinding()
        {
            var binding = new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue };
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            return binding;
        }

        /// <summary>
        /// The service's address on a machine: net.tcp://host:basePort/.
        /// </summary>
        public static Uri Address(string hostName, int basePort) => new Uri($"net.tcp://{hostName}:{basePort}/");

        public SystemDiagnostics GetDiagnostics() => inspector.Collect();

        public void Dispose() => inspector.Dispose();
    }
}
