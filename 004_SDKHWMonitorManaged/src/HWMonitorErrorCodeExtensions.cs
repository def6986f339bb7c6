/*
 * Turns native Hardware Monitor status codes into HardwareMonitorException throws, where zero
 * means success and any other value throws with the code, the caller's name and a message.
 * ConvertToHWMErrorCode maps an int back to the enum and falls back to HWMERROR_BASE.
 */
using System;

namespace SDK.HWMonitorManaged
{
    /// <summary>
    /// Extensions for HardwareMonitorErrorCode.
    /// </summary>
    public static class HWMonitorErrorCodeExtensions
    {
        public static void ThrowIfError(this uint value, string sender)
        {
            // Enum.Parse accepts a numeric string whether or not it names a defined member, so an
            // undefined code still parses to its own value instead of throwing.
            var hwmEnum = Enum.Parse(typeof(HWMonitorErrorCode), value.ToString());

            if (hwmEnum != null && value != 0)
            {
                throw new HardwareMonitorException((int)hwmEnum, sender, value.ToString());
            }
        }

        public static void ThrowIfError(this HWMonitorErrorCode value, string sender)
        {
            if (value.IsError())
            {
                throw new HardwareMonitorException((int)value, sender, $"{value}");
            }
        }

        /// <summary>
        /// A call with only two arguments binds to the overload above, which uses the enum name as
        /// the message. This overload is chosen only when a message is passed.
        /// </summary>
        public static void ThrowIfError(this HWMonitorErrorCode value, string sender, string message = "")
        {
            if (value.IsError())
            {
                throw new HardwareMonitorException((int) value, sender, message);
            }
        }

        public static bool IsError(this HWMonitorErrorCode value) => (uint)value != 0;

        public static HWMonitorErrorCode ConvertToHWMErrorCode(this int error)
        {
            HWMonitorErrorCode hwmErrorCode;
            // TryParse also accepts numeric strings, so undefined codes keep their number, and
            // HWMERROR_BASE is used only when parsing fails.
            if (!Enum.TryParse(error.ToString(), out hwmErrorCode))
            {
                hwmErrorCode = HWMonitorErrorCode.HWMERROR_BASE;
            }
            return hwmErrorCode;
        }
    }
}
