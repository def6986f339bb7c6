/*
 * Loads the limits table once, at construction, from an embedded resource into a dictionary keyed
 * "model/PARAMETER". GetLimits then tries the requested models in order and falls back to the
 * default model.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Diagnostics.Shared.Services;

namespace Diagnostics.Services
{
    /// <summary>
    /// The limits of the readings from HardwareLimits.txt, which ships with this assembly: one
    /// "model,PARAMETER,minimum,maximum" a line.
    /// </summary>
    public class HardwareInformationService : IHardwareInformationService
    {
        public const string DefaultModel = "default";

        /// <summary>
        /// Keys join the trimmed model and parameter with "/". Lookups use the default
        /// case-sensitive string comparer, and GetLimits does not trim its arguments.
        /// </summary>
        private readonly Dictionary<string, HardwareLimits> limits = new Dictionary<string, HardwareLimits>();

        public HardwareInformationService()
        {
            // A missing resource gives a null stream, and the StreamReader constructor then
            // throws, so the service cannot be created at all.
            using (var reader = new StreamReader(GetType().Assembly.GetManifestResourceStream("HardwareLimits.txt")))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var parts = line.Split(',');
                    // Skips comment lines, blank lines, and lines without exactly four
                    // comma-separated fields; a line with an extra comma is dropped silently.
                    if (line.StartsWith("#") || parts.Length != 4)
                    {
                        continue;
                    }
                    // A later line with the same model and parameter overwrites an earlier one.
                    // The numbers use the invariant culture ("1.5", never "1,5"), and an
                    // unparsable number throws from the constructor.
                    limits[parts[0].Trim() + "/" + parts[1].Trim()] = new HardwareLimits(
                        float.Parse(parts[2], CultureInfo.InvariantCulture), float.Parse(parts[3], CultureInfo.InvariantCulture));
                }
            }
        }

        public HardwareLimits GetLimits(string parameter, params string[] models)
        {
            // Null models are skipped and the default model is always tried last.
            // GetLimits("VCORE", "X", null) tries "X/VCORE", then "default/VCORE", and returns
            // null when neither exists.
            return models.Where(model => model != null).Concat(new[] { DefaultModel })
                .Select(model => limits.TryGetValue(model + "/" + parameter, out var found) ? found : null)
                .FirstOrDefault(found => found != null);
        }
    }
}
