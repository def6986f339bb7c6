/*
 * Wraps one SQX card from the managed hardware monitor API as a source of SqxParameter readings.
 * The constructor stores the card id, reads the card's name and has the factory create six
 * parameters: board temperature, four core temperatures and PCI bus, each with this object as its
 * source. Values are read by card id through GetParameterValue. Temperature minimums and maximums
 * come from their own API readings. The PCI bus is bounded 0..255, and any other parameter is
 * unbounded.
 */
namespace SDK.HWMonitorEasy
{
    using System;
    using System.Diagnostics;
    using SDK.HWMonitorManaged;

    public class HardwareMonitorSQX : BaseHardwareMonitorComponent<SqxParameter>, IHardwareMonitorSQX
    {
        /// <summary>
        /// Card id passed to every API call; it holds the same value as Index.
        /// </summary>
        private readonly int sqxId;

        public HardwareMonitorSQX(IHardwareMonitor hardwareMonitor, HardwareMonitorManaged hwmonitorApi, int sqxCardId, IHardwareMonitorParameterFactory factory)
            : base(hardwareMonitor)
        {
            // Checked before anything is stored, so a null API or factory stops construction with
            // no partly built state.
            SDK.Shared.ValueGuards.ThrowIfNull(hwmonitorApi, "HWMonitorAPI");
            SDK.Shared.ValueGuards.ThrowIfNull(factory, "factory");

            this.HWMonitorAPI = hwmonitorApi;
            this.sqxId = sqxCardId;
            this.Index = sqxCardId;
            // Not wrapped in a try, so a HardwareMonitorException from the name lookup leaves the
            // constructor.
            this.Name = hwmonitorApi.GetSqxName(sqxCardId);
            // HWMonitorAPI and sqxId are assigned before these calls, so any reading the factory
            // makes through this object already has them.
            this.BoardTemperature = factory.CreateParameter(this, SqxParameter.SQX_BOARD_TEMPERATURE);
            this.CPU1Temperature = factory.CreateParameter(this, SqxParameter.SQX_CORE_CPU_1_TEMPERATURE);
            this.CPU2Temperature = factory.CreateParameter(this, SqxParameter.SQX_CORE_CPU_2_TEMPERATURE);
            this.CPU3Temperature = factory.CreateParameter(this, SqxParameter.SQX_CORE_CPU_3_TEMPERATURE);
            this.CPU4Temperature = factory.CreateParameter(this, SqxParameter.SQX_CORE_CPU_4_TEMPERATURE);
            this.PCIBus = factory.CreateParameter(this, SqxParameter.SQX_PCI_BUS);
        }

        public HardwareMonitorManaged HWMonitorAPI { get; }

        public int Index { get; }

        public string Name { get; }

        public IHardwareMonitorParameter<SqxParameter> BoardTemperature { get; }

        public IHardwareMonitorParameter<SqxParameter> CPU1Temperature { get; }

        public IHardwareMonitorParameter<SqxParameter> CPU2Temperature { get; }

        public IHardwareMonitorParameter<SqxParameter> CPU3Temperature { get; }

        public IHardwareMonitorParameter<SqxParameter> CPU4Temperature { get; }

        public IHardwareMonitorParameter<SqxParameter> PCIBus { get; }

        /// <summary>
        /// Only the bus is known for SQX cards; device and function stay null, and so does the bus
        /// without a bus reading.
        /// </summary>
        public HardwareMonitorPCILocation GetLocation()
        {
            // Covers a factory that returned no PCI bus parameter; the result then has all three
            // parts null.
            if (this.PCIBus == null)
            {
                return new HardwareMonitorPCILocation();
            }

            return new HardwareMonitorPCILocation(bus: this.PCIBus.Current);
        }

        public override bool IsParameterSupported(SqxParameter param)
        {
            try
            {
                // Supported means the API returned a nonzero reading, so a parameter whose real
                // value is 0, such as bus 0, counts as unsupported.
                return this.GetParameterValue(param) != 0;
            }
            catch (HardwareMonitorException ex)
            {
                // GetParameterValue has already traced this error before rethrowing, so a failure
                // here is written twice.
                Trace.WriteLine(string.Format("HardwareMonitorSQX::GetParameterValue - HWMonitor returned error: {0}", ex.ErrorCode));
                return false;
            }
        }

        public override int GetParameterValue(SqxParameter param)
        {
            try
            {
                // Only HardwareMonitorException is traced and rethrown; any other exception passes
                // through untouched.
                return this.HWMonitorAPI.GetSqxParameter(this.sqxId, param);
            }
            catch (HardwareMonitorException ex)
            {
                Trace.WriteLine(string.Format("HardwareMonitorSQX::GetParameterValue - HWMonitor returned error: {0}", ex.ErrorCode));
                // Bare throw keeps the original stack trace for the caller.
                throw;
            }
        }

        public override int GetParameterMaxValue(SqxParameter param)
        {
            switch (param)
            {
                case SqxParameter.SQX_BOARD_TEMPERATURE:
                    // Each call costs one API reading and can throw just as GetParameterValue
                    // does.
                    return this.GetParameterValue(SqxParameter.SQX_BOARD_MAX_TEMPERATURE);
                case SqxParameter.SQX_CORE_CPU_1_TEMPERATURE:
                case SqxParameter.SQX_CORE_CPU_2_TEMPERATURE:
                case SqxParameter.SQX_CORE_CPU_3_TEMPERATURE:
                case SqxParameter.SQX_CORE_CPU_4_TEMPERATURE:
                    // All four cores share one maximum reading.
                    return this.GetParameterValue(SqxParameter.SQX_CORE_CPU_MAX_TEMPERATURE);
                case SqxParameter.SQX_PCI_BUS:
                    // PCI bus numbers are 8-bit, so 255 is the highest.
                    return 255;
            }

            // Every other parameter, including the min and max readings themselves, reports no
            // upper bound.
            return int.MaxValue;
        }

        public override int GetParameterMinValue(SqxParameter param)
        {
            switch (param)
            {
                case SqxParameter.SQX_BOARD_TEMPERATURE:
                    // Mirrors the maximum lookup, using the board minimum reading.
                    return this.GetParameterValue(SqxParameter.SQX_BOARD_MIN_TEMPERATURE);
                case SqxParameter.SQX_CORE_CPU_1_TEMPERATURE:
                case SqxParameter.SQX_CORE_CPU_2_TEMPERATURE:
                case SqxParameter.SQX_CORE_CPU_3_TEMPERATURE:
                case SqxParameter.SQX_CORE_CPU_4_TEMPERATURE:
                    return this.GetParameterValue(SqxParameter.SQX_CORE_CPU_MIN_TEMPERATURE);
                case SqxParameter.SQX_PCI_BUS:
                    return 0;
            }

            // Every parameter not listed above reports no lower bound.
            return int.MinValue;
        }
    }
}
