/*
 * Holds the host machine's name, memory, processors, motherboard and monitor readings in a nested
 * MachineDiagnostics. That object is created with the outer one, so Machine can be read without a
 * null check. SnapshotComparer compares Processors by position and MemoryInBytes exactly.
 */
using System;
using Diagnostics.Shared.Model;

namespace Diagnostics.Model
{
    [Serializable]
    public class SystemHardwareDiagnostics
    {
        public MachineDiagnostics Machine { get; set; } = new MachineDiagnostics();

        /// <summary>
        /// The host machine. Readings are in the units of the hardware monitor (thousandths of a
        /// degree Celsius, millivolts); null is "not measured".
        /// </summary>
        [Serializable]
        public class MachineDiagnostics
        {
            public string ComputerName { get; set; }

            public long MemoryInBytes { get; set; }

            /// <summary>
            /// Empty rather than null by default; SnapshotComparer also treats a null array as
            /// empty.
            /// </summary>
            public string[] Processors { get; set; } = new string[0];

            public MotherboardInformation Motherboard { get; set; } = new MotherboardInformation();

            public float? SbcTemperature { get; set; }

            /// <summary>
            /// Empty rather than null by default, so consumers can iterate without a null check.
            /// </summary>
            public float[] ProcessorCoreTemperatures { get; set; } = new float[0];

            public float? Voltage3VSB { get; set; }

            public float? VoltageAVCC { get; set; }

            public float? VoltageBattery { get; set; }

            public float? VoltageCore1 { get; set; }

            public float? VoltageCore2 { get; set; }

            public float? VoltageMinus12 { get; set; }

            public float? VoltageMinus5 { get; set; }

            public float? VoltagePlus12 { get; set; }

            public float? VoltagePlus5 { get; set; }

            public float? VoltagePlus3_3 { get; set; }

            public float? VoltageVTT { get; set; }
        }
    }
}
