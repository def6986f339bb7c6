namespace SDK.HWMonitorManaged
{
    public enum ChassisParameter
    {
        FAN_LEFT = 0,
        FAN_MIDDLE = 1,
        FAN_RIGHT = 2,
        TEMP_LEFT = 3,
        TEMP_MIDDLE = 4,
        TEMP_RIGHT = 5,
        TEMP_SBC = 6,
        VOLTAGE_3VSB = 7,
        VOLTAGE_AVCC = 8,
        VOLTAGE_BATTERY = 9,
        VOLTAGE_CORE_1 = 10,
        VOLTAGE_CORE_2 = 11,
        VOLTAGE_MINUS12 = 12,
        VOLTAGE_MINUS5 = 13,
        VOLTAGE_PLUS12 = 14,
        VOLTAGE_PLUS3_3 = 15,
        VOLTAGE_PLUS5 = 16,
        VOLTAGE_VTT = 17,
        /// <summary>
        /// Count of the parameters above, not one to query; keep it last when adding entries.
        /// </summary>
        CHASSIS_NUM_SUPPORTED_PARAMETERS = 18,
    }
}
