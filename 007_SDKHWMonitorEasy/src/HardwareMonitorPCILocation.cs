/*
 * Holds a PCI location as bus, device and function, each of which may be null when unknown.
 * Equality compares all three parts, and two nulls count as a match.
 */
namespace SDK.HWMonitorEasy
{
    using System;

    [Serializable]
    public class HardwareMonitorPCILocation : IEquatable<HardwareMonitorPCILocation>
    {
        public HardwareMonitorPCILocation(int? bus = null, int? device = null, int? function = null)
        {
            this.Bus = bus;
            this.Device = device;
            this.Function = function;
        }

        public int? Bus { get; set; }

        public int? Device { get; set; }

        public int? Function { get; set; }

        public override int GetHashCode()
        {
            // Adds the three hashes, and a null part hashes to 0. Locations with the same parts in
            // a different order, such as (1,2,3) and (3,2,1), share a hash but are not equal.
            return this.Bus.GetHashCode()
                + this.Device.GetHashCode()
                + this.Function.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var other = obj as HardwareMonitorPCILocation;
            return other != null && this.Equals(other);
        }

        public bool Equals(HardwareMonitorPCILocation other)
        {
            // Lifted nullable == makes null equal null, and null unequal to any number.
            return other != null
                && this.Bus == other.Bus
                && this.Device == other.Device
                && this.Function == other.Function;
        }
    }
}
