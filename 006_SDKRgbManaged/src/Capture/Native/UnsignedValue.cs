/*
 * Unsigned counterpart of SignedValue, a changed flag and a uint laid out with Pack=1.
 */
using System.Runtime.InteropServices;

namespace SDK.RgbManaged.Capture.Native
{
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    public struct UnsignedValue
    {
        public bool Changed;
        public uint Value;
    }
}
