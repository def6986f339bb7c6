/*
 * Holds the operating system's name, version and architecture, and the versions of the installed
 * drivers and SDKs. Both parts are created with the object, so neither is null unless replaced.
 */
using System;

namespace Diagnostics.Model
{
    [Serializable]
    public class SystemSoftwareDiagnostics
    {
        public OperatingSystemDiagnostics OperatingSystem { get; set; } = new OperatingSystemDiagnostics();

        public DriverDiagnostics Driver { get; set; } = new DriverDiagnostics();

        [Serializable]
        public class OperatingSystemDiagnostics
        {
            public string Name { get; set; }

            public Version Version { get; set; }

            public string Architecture { get; set; }
        }

        /// <summary>
        /// The versions of the installed drivers and SDKs.
        /// </summary>
        [Serializable]
        public class DriverDiagnostics
        {
            public string Oem { get; set; }

            public Version DriverInstallVersion { get; set; }

            public Version DisplayDriverVersion { get; set; }

            public Version VisionVersion { get; set; }

            public Version SqxVersion { get; set; }
        }
    }
}
