using System;
using System.Net;

namespace Diagnostics.Inspectors.DecodeCards
{
    /// <summary>
    /// A network port of an SQX card; Type null or Address Any is an invalid port, null unknown.
    /// </summary>
    [Serializable]
    public class SqxNetworkPortDiagnostics
    {
        public string Type { get; set; }

        public IPAddress Address { get; set; }

        public IPAddress Netmask { get; set; }

        public IPAddress Gateway { get; set; }

        public IPAddress PrimaryDns { get; set; }

        public IPAddress AlternateDns { get; set; }

        /// <summary>
        /// The port's MAC address bytes.
        /// </summary>
        public byte[] PhysicalAddress { get; set; }
    }
}
