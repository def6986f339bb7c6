/*
 * Result codes returned by the native calls and callbacks; NO_ERROR is zero, and every failure
 * code sits at or above HWMERROR_BASE.
 */
namespace SDK.HWMonitorManaged
{
    public enum HWMonitorErrorCode
    {
        HWMERROR_BASE = 0x1310000,
        NO_ERROR = 0,
        /// <summary>
        /// Equal to HWMERROR_BASE, so the two names are one value and cannot be told apart.
        /// </summary>
        UNKNOWN_ERROR = 0x1310000,
        DRIVER_NOT_FOUND = 0x1310001,
        UNABLE_TO_LOAD_DRIVER = 0x1310002,
        HARDWARE_NOT_FOUND = 0x1310003,
        INVALID_INDEX = 0x1310004,
        INSUFFICIENT_MEMORY = 0x1310005,
        DIFFERENT_DESCRIPTOR_VERSION = 0x1310006,
        IMAGE4_NOT_PRESENT = 0x1310007,
        BACKPLANE_NOT_PRESENT = 0x1310008,
        SBC_NOT_PRESENT = 0x1310009,

        // Internal error codes
        ILLEGAL_CALL = 0x01310010,
        INVALID_PARAM = 0x01310011,
        INVALID_HANDLER = 0x01310012,
        INCOMPATIBLE_API = 0x01310013,
        RESULT_OUTOFRANGE = 0x01310014
    }
}
