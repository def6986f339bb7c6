using System;
using System.Net;

namespace Diagnostics.Inspectors.DecodeCards
{
    /// <summary>
    /// A network port of an SQX card; Type null or Address Any is an invalid port.
    /// </summary>
    [Serializable]
    public class SqxNetworkPortDiagnostics
    {
        public string Type { get; set; }

        public IPAddress Address { get; set; } = IPAddress.Any;

        public IPAddress Netmask { get; set; } = IPAddress.Any;

        public IPAddress Gateway { get; set; } = IPAddress.Any;

        public IPAddress PrimaryDns { get; set; } = IPAddress.Any;

        public IPAddress AlternateDns { get; set; } = IPAddress.Any;

        /// <summary>
        /// The port's MAC address bytes.
        /// </summary>
        public byte[] PhysicalAddress { get; set; }
    }
}
