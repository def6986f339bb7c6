/*
 * Keeps a refresh interval for each parameter of each hardware kind, in five dictionaries, one for
 * each parameter enum. The public overloads pick the dictionary from the parameter type and hand
 * off to two generic helpers that do the work. Every interval stored or returned is clamped to at
 * least one second, and a parameter never set reads as one second. A new instance holds no
 * entries, and the class is marked serializable along with its dictionaries.
 */
namespace SDK.HWMonitorEasy
{
    using System;
    using System.Collections.Generic;
    using SDK.HWMonitorManaged;

    [Serializable]
    public class HardwareMonitorSettings
    {
        /// <summary>
        /// The fields are readonly, but their contents change through SetRefreshRate; each
        /// dictionary is keyed by enum value.
        /// </summary>
        private readonly Dictionary<ChassisParameter, TimeSpan> _chassisRefreshRates;
        private readonly Dictionary<CpuParameter, TimeSpan> _cpuRefreshRates;
        private readonly Dictionary<GpuParameter, TimeSpan> _gpuRefreshRates;
        private readonly Dictionary<VisionParameter, TimeSpan> _visionRefreshRates;
        private readonly Dictionary<SqxParameter, TimeSpan> _sqxRefreshRates;

        public HardwareMonitorSettings()
        {
            _chassisRefreshRates = new Dictionary<ChassisParameter, TimeSpan>();
            _cpuRefreshRates = new Dictionary<CpuParameter, TimeSpan>();
            _gpuRefreshRates = new Dictionary<GpuParameter, TimeSpan>();
            _visionRefreshRates = new Dictionary<VisionParameter, TimeSpan>();
            _sqxRefreshRates = new Dictionary<SqxParameter, TimeSpan>();
        }

        /// <summary>
        /// Gets the refresh rate for <para>Chassis Paramater.</para>
        /// </summary>
        public TimeSpan GetRefreshRate(ChassisParameter parameter)
        {
            return GetRefreshRateInternal(_chassisRefreshRates, parameter);
        }

        /// <summary>
        /// Gets the refresh rate for <para>CPU Paramater.</para>
        /// </summary>
        public TimeSpan GetRefreshRate(CpuParameter parameter)
        {
            return GetRefreshRateInternal(_cpuRefreshRates, parameter);
        }

        /// <summary>
        /// Gets the refresh rate for <para>GPU Paramater.</para>
        /// </summary>
        public TimeSpan GetRefreshRate(GpuParameter parameter)
        {
            return GetRefreshRateInternal(_gpuRefreshRates, parameter);
        }

        /// <summary>
        /// Gets the refresh rate for <para>VisionParameter Paramater.</para>
        /// </summary>
        public TimeSpan GetRefreshRate(VisionParameter parameter)
        {
            return GetRefreshRateInternal(_visionRefreshRates, parameter);
        }

        public TimeSpan GetRefreshRate(SqxParameter parameter)
        {
            return GetRefreshRateInternal(_sqxRefreshRates, parameter);
        }

        /// <summary>
        /// Sets the refresh rate for <para>Chassis Paramater.</para>
        /// </summary>
        public void SetRefreshRate(ChassisParameter parameter, TimeSpan newValue)
        {
            SetRefreshRateInternal(_chassisRefreshRates, parameter, newValue);
        }

        /// <summary>
        /// Sets the refresh rate for <para>CPU Paramater.</para>
        /// </summary>
        public void SetRefreshRate(CpuParameter parameter, TimeSpan newValue)
        {
            SetRefreshRateInternal(_cpuRefreshRates, parameter, newValue);
        }

        /// <summary>
        /// Sets the refresh rate for <para>GPU Paramater.</para>
        /// </summary>
        public void SetRefreshRate(GpuParameter parameter, TimeSpan newValue)
        {
            SetRefreshRateInternal(_gpuRefreshRates, parameter, newValue);
        }

        /// <summary>
        /// Sets the refresh rate for <para>VisionParameter Paramater.</para>
        /// </summary>
        public void SetRefreshRate(VisionParameter parameter, TimeSpan newValue)
        {
            SetRefreshRateInternal(_visionRefreshRates, parameter, newValue);
        }

        public void SetRefreshRate(SqxParameter parameter, TimeSpan newValue)
        {
            SetRefreshRateInternal(_sqxRefreshRates, parameter, newValue);
        }

        /// <summary>
        /// Example: a stored 5 s returns 5 s, while a stored 0.5 s returns 1 s, because Max(1.0,
        /// 0.5) is 1.
        /// </summary>
        private TimeSpan GetRefreshRateInternal<ParamT>(Dictionary<ParamT, TimeSpan> rates, ParamT param)
        {
            TimeSpan result;
            // The value comes from TryGetValue, so a missing key never throws.
            if (rates.TryGetValue(param, out result))
            {
                return TimeSpan.FromSeconds(Math.Max(1.0, result.TotalSeconds));
            }

            // The one-second default for a parameter that has no entry.
            return TimeSpan.FromSeconds(1);
        }

        private void SetRefreshRateInternal<ParamT>(Dictionary<ParamT, TimeSpan> rates, ParamT param, TimeSpan newRate)
        {
            // The indexer adds a new entry or overwrites an existing one. Zero or negative spans
            // become 1 s, and 2.5 s is kept as 2.5 s.
            rates[param] = TimeSpan.FromSeconds(Math.Max(1.0, newRate.TotalSeconds));
        }
    }
}
