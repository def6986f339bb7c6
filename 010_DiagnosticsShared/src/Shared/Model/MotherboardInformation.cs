using System;

namespace Diagnostics.Shared.Model
{
    /// <summary>
    /// The host machine's board; Model names it for the hardware information service.
    /// </summary>
    [Serializable]
    public class MotherboardInformation
    {
        public string Model { get; set; }
    }
}
