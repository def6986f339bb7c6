/*
 * Wraps one vision device from the managed hardware monitor API as a source of VisionParameter
 * readings. The constructor stores the device id and tries to read its name. It then has the
 * factory create the temperature, type, PCI bus and PCI info parameters, each with this object as
 * its source. GetParameterValue reads by id and multiplies the temperature readings by 1000.
 * Temperature bounds come from their own readings, the PCI bus is bounded 0..255, and other
 * parameters are unbounded. GetLocation unpacks bus and device from the PCI info value.
 */
namespace SDK.HWMonitorEasy
{
    using System;
    using System.Diagnostics;
    using SDK.HWMonitorManaged;

    public class HardwareMonitorVision : BaseHardwareMonitorComponent<VisionParameter>, IHardwareMonitorVision
    {
        /// <summary>
        /// Device id passed to every API call; it holds the same value as Index.
        /// </summary>
        private readonly int visionId;

        public HardwareMonitorVision(IHardwareMonitor hardwareMonitor, HardwareMonitorManaged hwmonitorApi, int visId, IHardwareMonitorParameterFactory factory)
            : base(hardwareMonitor)
        {
            SDK.Shared.ValueGuards.ThrowIfNull(hwmonitorApi, "HWMonitorAPI");
            SDK.Shared.ValueGuards.ThrowIfNull(factory, "factory");

            this.HWMonitorAPI = hwmonitorApi;
            this.visionId = visId;
            this.Index = visId;

            // A failed name lookup is traced and swallowed, so Name stays null and construction
            // continues to create the parameters.
            try
            {
                this.Name = hwmonitorApi.GetVisionName(visId);
            }
            catch (HardwareMonitorException ex)
            {
                Trace.WriteLine(string.Format("Could not get vision name - HWMonitor returned error: {0}", ex.ErrorCode));
            }

            this.Temperature = factory.CreateParameter(this, VisionParameter.VISION_TEMPERATURE);
            this.Type = factory.CreateParameter(this, VisionParameter.VISION_TYPE);
            this.PCIBus = factory.CreateParameter(this, VisionParameter.VISION_PCI_BUS);
            this.PCIInfo = factory.CreateParameter(this, VisionParameter.VISION_PCI_INFO);
        }

        public HardwareMonitorManaged HWMonitorAPI { get; }

        public int Index { get; }

        public string Name { get; }

        public IHardwareMonitorParameter<VisionParameter> Temperature { get; }

        public IHardwareMonitorParameter<VisionParameter> Type { get; }

        public IHardwareMonitorParameter<VisionParameter> PCIBus { get; }

        public IHardwareMonitorParameter<VisionParameter> PCIInfo { get; }

        public HardwareMonitorPCILocation GetLocation()
        {
            // Covers a factory that returned no PCI info parameter; the result then has all three
            // parts null.
            if (this.PCIInfo == null)
            {
                return new HardwareMonitorPCILocation();
            }

            // The upper 16 bits hold the bus and the lower 16 the device. For example, 0x00030001
            // gives bus 3 and device 1. The mask keeps both parts in 0..65535 even for a negative
            // value, and the function stays null.
            var bus = (this.PCIInfo.Current >> 16) & 0xFFFF;
            var device = this.PCIInfo.Current & 0xFFFF;
            return new HardwareMonitorPCILocation(bus: bus, device: device);
        }

        public override bool IsParameterSupported(VisionParameter param)
        {
            try
            {
                // A zero reading, including a temperature of 0 after scaling, counts as
                // unsupported.
                return this.GetParameterValue(param) != 0;
            }
            catch (HardwareMonitorException ex)
            {
                // GetParameterValue already traced this error before rethrowing, so the failure is
                // written twice.
                Trace.WriteLine(string.Format("HardwareMonitorVision::GetParameterValue - HWMonitor returned error: {0}", ex.ErrorCode));
                return false;
            }
        }

        public override int GetParameterValue(VisionParameter param)
        {
            try
            {
                var result = this.HWMonitorAPI.GetVisionParameter(this.visionId, param);
                // The current, maximum and minimum temperature readings are all multiplied by
                // 1000, so they share one scale. For example, a raw 45 becomes 45000.
                switch (param)
                {
                    case VisionParameter.VISION_TEMPERATURE:
                    case VisionParameter.VISION_MAX_TEMPERATURE:
                    case VisionParameter.VISION_MIN_TEMPERATURE:
                        result *= 1000;
                        break;
                }

                return result;
            }
            catch (HardwareMonitorException ex)
            {
                Trace.WriteLine(string.Format("HardwareMonitorVision::GetParameterValue - HWMonitor returned error: {0}", ex.ErrorCode));
                // Bare throw keeps the original stack trace; exceptions of other types are not
                // traced.
                throw;
            }
        }

        public override int GetParameterMaxValue(VisionParameter param)
        {
            switch (param)
            {
                case VisionParameter.VISION_TEMPERATURE:
                    // Read through GetParameterValue, so the maximum gets the same ×1000 scaling
                    // as the current temperature.
                    return this.GetParameterValue(VisionParameter.VISION_MAX_TEMPERATURE);
                case VisionParameter.VISION_PCI_BUS:
                    // PCI bus numbers are 8-bit, so 255 is the highest.
                    return 255;
            }

            return int.MaxValue;
        }

        public override int GetParameterMinValue(VisionParameter param)
        {
            switch (param)
            {
                case VisionParameter.VISION_TEMPERATURE:
                    // Scaled the same way as the maximum, so current, minimum and maximum stay
                    // comparable.
                    return this.GetParameterValue(VisionParameter.VISION_MIN_TEMPERATURE);
                case VisionParameter.VISION_PCI_BUS:
                    return 0;
            }

            return int.MinValue;
        }
    }
}
