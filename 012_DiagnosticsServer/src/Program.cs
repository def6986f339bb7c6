/*
 * Hosts one DiagnosticsService instance in a WCF ServiceHost at the address built from the host
 * name and base port. UDP discovery is added when possible. The host then stays open until Ctrl+C,
 * closes, and the using block disposes the service.
 */
using System;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Discovery;
using System.Threading;
using Diagnostics.Services;

namespace DiagnosticsServer
{
    /// <summary>
    /// Serves this machine's diagnostics to remote viewers: IDiagnosticsService over net.tcp at
    /// net.tcp://&lt;this machine&gt;:&lt;basePort&gt;/ (DiagnosticsServer [--port basePort], 8000 by
    /// default), with a UDP discovery endpoint for the launcher, until stopped.
    /// </summary>
    public static class Program
    {
        public const int DefaultBasePort = 8000;

        public static int Main(string[] args)
        {
            var portArgument = Array.IndexOf(args, "--port");
            // Only the first "--port" counts, and other arguments are ignored. A missing or
            // non-integer value prints the usage and exits with 1; the range of the number is not
            // checked here.
            if (portArgument >= 0 && (portArgument + 1 >= args.Length || !int.TryParse(args[portArgument + 1], out _)))
            {
                Console.WriteLine("Usage: DiagnosticsServer [--port <basePort>]");
                return 1;
            }
            var basePort = portArgument >= 0 ? int.Parse(args[portArgument + 1]) : DefaultBasePort;

            using (var service = new DiagnosticsService())
            {
                var address = DiagnosticsService.Address(Dns.GetHostName(), basePort);
                // With an instance passed to ServiceHost, WCF routes every call to this one
                // service object.
                var host = new ServiceHost(service, address);
                host.AddServiceEndpoint(typeof(IDiagnosticsService), DiagnosticsService.CreateBinding(), string.Empty);
                try
                {
                    // When adding discovery throws, the catch removes the behavior again, and the
                    // host opens with the TCP endpoint only.
                    host.Description.Behaviors.Add(new ServiceDiscoveryBehavior());
                    host.AddServiceEndpoint(new UdpDiscoveryEndpoint());
                }
                catch (Exception ex)
                {
                    host.Description.Behaviors.Remove<ServiceDiscoveryBehavior>();
                    Console.WriteLine($"UDP discovery is not available here ({ex.Message}); serving without it.");
                }
                // A failure to open, such as a port already in use, throws out of Main; the using
                // block still disposes the service.
                host.Open();
                Console.WriteLine($"Serving diagnostics at {address}; press Ctrl+C to stop.");

                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) =>
                {
                    // Cancelling the default handling keeps the process alive, so host.Close and
                    // the disposal of the service run; without it, Ctrl+C ends the process at
                    // once.
                    e.Cancel = true;
                    stop.Set();
                };
                stop.WaitOne();
                host.Close();
            }
            return 0;
        }
    }
}
