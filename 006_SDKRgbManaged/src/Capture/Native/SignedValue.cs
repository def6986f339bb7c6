/*
 * Pairs a signed value with a changed flag, laid out with Pack=1 so no padding is added.
 */
using System;
using System.Runtime.InteropServices;

namespace SDK.RgbManaged.Capture.Native
{
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    public struct SignedValue
    {
        public bool Changed;
        public Int32 Value;
    }
}
