using System.Net.NetworkInformation;

namespace Diagnostics.Shared.Messages
{
    public static class PhysicalAddressExtensions
    {
        /// <summary>
        /// The physical address of its serialisable form, its bytes; None for none.
        /// </summary>
        public static PhysicalAddress ToPhysicalAddress(this byte[] address)
        {
            return address == null ? PhysicalAddress.None : new PhysicalAddress(address);
        }
    }
}
