using System;
using System.Collections.Generic;
using Diagnostics.Inspectors.Shared;

namespace Diagnostics.Inspectors.Edid
{
    /// <summary>
    /// A display's decoded EDID: its name, serial, preferred mode and supported modes.
    /// </summary>
    [Serializable]
    public class DisplayEdid
    {
        public string DisplayName { get; set; }

        public string DisplaySerial { get; set; }

        public DisplayMode RecommendedMode { get; set; }

        public List<DisplayMode> SupportedModes { get; set; } = new List<DisplayMode>();
    }
}
