using System.Linq;
using System.Reflection;

namespace Diagnostics.Resources
{
    /// <summary>
    /// The viewer's texts. The heading carries the OEM's system name, which the build sets
    /// (the OemSystemTag property of Diagnostics.Shared.csproj).
    /// </summary>
    public static class Strings
    {
        private static readonly string OemSystemTag = typeof(Strings).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
            .FirstOrDefault(attribute => attribute.Key == "OemSystemTag")?.Value ?? "OEM_SYSTEM_TAG";

        public static string HeadingText => OemSystemTag + " Diagnostics";

        public static string SQXHeading => "SQX Cards";
    }
}
