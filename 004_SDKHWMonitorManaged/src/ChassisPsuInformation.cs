using System;

using SDK.HWMonitorManaged.Native;

namespace SDK.HWMonitorManaged
{
    /// <summary>
    /// Describes characteristics of the chassis Power Supply Unit (PSU).
    /// </summary>
    [Serializable]
    public class ChassisPsuInformation
    {
        #region Constructors

        /// <summary>
        /// Parameterless constructor; every property keeps its default.
        /// </summary>
        public ChassisPsuInformation()
        {
        }

        public ChassisPsuInformation(PsuInformation psuInformation)
        {
            // The temperature is scaled by 1000 before the cast, as the voltages are, so 41.7 gives
            // 41700.
            Temperature = (int)(psuInformation.Temperature * 1000f);
            // Voltage index 0 is never read. Each reading is scaled by 1000 and truncated toward
            // zero, so 12.05 gives 12050.
            VoltagePlus12 = (int)(psuInformation.Voltage[1] * 1000f);
            VoltagePlus3_3 = (int)(psuInformation.Voltage[2] * 1000f);
            Voltage5VSB = (int)(psuInformation.Voltage[3] * 1000f);
            VoltagePlus5 = (int)(psuInformation.Voltage[4] * 1000f);
            VoltagePlus1_8 = (int)(psuInformation.Voltage[5] * 1000f);
        }

        #endregion

        public int Temperature { get; }

        public int VoltagePlus12 { get; }

        public int VoltagePlus3_3 { get; }

        public int Voltage5VSB { get; }

        public int VoltagePlus5 { get; }

        public int VoltagePlus1_8 { get; }
    }
}
