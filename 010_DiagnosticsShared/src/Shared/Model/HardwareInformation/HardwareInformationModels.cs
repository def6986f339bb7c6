using System;
using SDK.HWMonitorManaged;

namespace Diagnostics.Shared.Model.HardwareInformation
{
    // What identifies each kind of hardware: Model names it for the hardware information service.

    /// <summary>
    /// A chassis' backplane, with what its EPROM records (null when it has none).
    /// </summary>
    [Serializable]
    public class BackplaneInformationModel
    {
        public string Model { get; set; }

        public ChassisEPROMInformation Eprom { get; set; }
    }

    [Serializable]
    public class CaptureCardInformationModel
    {
        public string Model { get; set; }
    }

    [Serializable]
    public class DisplayCardInformationModel
    {
        public string Model { get; set; }
    }

    [Serializable]
    public class SQXCardInformationModel
    {
        public string Model { get; set; }
    }
}
