using System;
using System.Collections.Generic;
using System.Drawing;
using Diagnostics.Inspectors.GraphicsCards;

namespace Diagnostics.Model
{
    [Serializable]
    public class SystemVideoWallDiagnostics
    {
        /// <summary>
        /// The whole desktop as an encoded image (PNG); null when it was not captured.
        /// </summary>
        public byte[] DesktopSnapshot { get; set; }

        /// <summary>
        /// The desktop's bounds, in the coordinates of the outputs' rectangles.
        /// </summary>
        public Rectangle VideoWallSize { get; set; }

        public int HeadsPerGpu { get; set; }

        public List<VirtualViewDiagnostics> VirtualViews { get; set; } = new List<VirtualViewDiagnostics>();

        /// <summary>
        /// The genlock state of each screen, in the order of ScreenIndex.
        /// </summary>
        public List<GenlockEntry> GenlockEntries { get; set; } = new List<GenlockEntry>();
    }

    [Serializable]
    public class VirtualViewDiagnostics
    {
        public int PhysicalViewCount { get; set; }
    }
}
