/*
 * Describes the top-level monitor: a disposable object with an initialise step and a flag for its
 * state, the platform, shared refresh settings, and one list of components for each hardware kind.
 */
namespace SDK.HWMonitorEasy
{
    using System;
    using System.Collections.Generic;
    using SDK.HWMonitorManaged;

    public interface IHardwareMonitor : IDisposable
    {
        bool IsInitialised { get; }

        SupportedPlatform Platform { get; }

        HardwareMonitorSettings Settings { get; set; }

        List<IHardwareMonitorCPU> CPUs { get; }

        List<IHardwareMonitorGPU> GPUs { get; }

        List<IHardwareMonitorSQX> SQX { get; }

        List<IHardwareMonitorVision> Vision { get; }

        List<IHardwareMonitorChassis> Chassis { get; }

        void Initialize();
    }
}
