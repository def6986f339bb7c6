/*
 * Converts the native backplane EPROM record into an immutable, serializable object. It copies the
 * ROM revision characters into a string, decodes the three fan-presence flags from the upper bits
 * of the fan connection value, and copies the PWM and RPM limits unchanged.
 */
using System;

using SDK.HWMonitorManaged.Native;

namespace SDK.HWMonitorManaged
{
    /// <summary>
    /// Describes characteristics of the chassis EPROM.
    /// </summary>
    [Serializable]
    public class ChassisEPROMInformation
    {
        #region Constructors

        public ChassisEPROMInformation()
        {
        }

        public ChassisEPROMInformation(BackplaneEPROMInformation epromInfo)
        {
            // new string(char[]) takes every element of the array, so any unused trailing
            // characters in the revision buffer stay in the string.
            PlxRomRevision = new string(epromInfo.PlxRomRevision);
            // Fan presence sits in bits 4 to 6. After the shift, bit 0 is left, bit 1 is middle
            // and bit 2 is right. For example, 0x50 shifts to 0x5, so left and right are connected
            // and middle is not.
            var fanConnection = epromInfo.FanConnection >> 4;
            IsLeftFanConnected = (fanConnection & (1 << 0)) != 0;
            IsMiddleFanConnected = (fanConnection & (1 << 1)) != 0;
            IsRightFanConnected = (fanConnection & (1 << 2)) != 0;
            DefaultPwm = epromInfo.DefaultPwm;
            MaxRpm = epromInfo.MaxRpm;
            MinRpm = epromInfo.MinRpm;
            MinPwm = epromInfo.MinPwm;
        }

        #endregion

        public string PlxRomRevision { get; }

        public bool IsLeftFanConnected { get; }

        public bool IsMiddleFanConnected { get; }

        public bool IsRightFanConnected { get; }

        public ushort DefaultPwm { get; }

        public ushort MaxRpm { get; }

        public ushort MinRpm { get; }

        public ushort MinPwm { get; }
    }
}
