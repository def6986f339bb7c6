namespace Diagnostics.Shared.Services
{
    /// <summary>
    /// What is known of the hardware models: the acceptable range of each reading.
    /// </summary>
    public interface IHardwareInformationService
    {
        /// <summary>
        /// The range of the reading of a parameter (the name of its SDK.HWMonitorManaged enum
        /// member) on the first of the models that has one, else on the "default" model; null
        /// when none is known.
        /// </summary>
        HardwareLimits GetLimits(string parameter, params string[] models);
    }

    /// <summary>
    /// The lowest and highest acceptable value of a reading, in the units of the hardware monitor.
    /// </summary>
    public class HardwareLimits
    {
        public HardwareLimits(float minimum, float maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public float Minimum { get; }

        public float Maximum { get; }
    }
}
