/*
 * Wraps a rule database with a lookup from each rule to its template, built once at construction.
 * CreateDefaults parses the embedded defaults file into a fresh database. SettingsService stores
 * the database and builds a rule base over it on demand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Diagnostics.Shared.Validation.Rules;

namespace Diagnostics.Shared.Validation
{
    /// <summary>
    /// The rules in use, each rule mapped to its template, in the order of the database.
    /// </summary>
    public class ValidationRuleBase
    {
        public ValidationRuleBase(ValidationRuleDatabase database)
        {
            if (database == null)
            {
                throw new ArgumentNullException(nameof(database));
            }
            Database = database;
            var map = new Dictionary<ValidationRule, ValidationResultTemplate>();
            foreach (var template in database.Rules)
            {
                // For a rule listed twice, the later template wins in the map, while
                // Database.Rules keeps both. Templates added to the database afterwards do not
                // appear in the map.
                map[template.Rule] = template;
            }
            ValidationResultsMap = map;
        }

        public ValidationRuleDatabase Database { get; }

        public IReadOnlyDictionary<ValidationRule, ValidationResultTemplate> ValidationResultsMap { get; }

        /// <summary>
        /// Every rule with its factory status, message and enabled flag, from the
        /// DefaultValidationRules.txt that ships with this assembly ("Rule|Status|Enabled|Message").
        /// </summary>
        public static ValidationRuleBase CreateDefaults()
        {
            var database = new ValidationRuleDatabase();
            // A missing resource gives a null stream, and the StreamReader constructor then
            // throws.
            using (var reader = new StreamReader(typeof(ValidationRuleBase).Assembly.GetManifestResourceStream("DefaultValidationRules.txt")))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0 || line.StartsWith("#"))
                    {
                        continue;
                    }
                    // At most four fields are split, so the message may itself contain '|':
                    // "<Rule>|<Status>|true|a|b" gives the message "a|b". A line with fewer fields
                    // throws IndexOutOfRangeException.
                    var parts = line.Split(new[] { '|' }, 4);
                    // Enum.Parse is case-sensitive and throws for an unknown name; bool.Parse
                    // accepts "true" in any case. The file puts Enabled before Message, while the
                    // constructor takes the message first.
                    database.Rules.Add(new ValidationResultTemplate(
                        (ValidationRule)Enum.Parse(typeof(ValidationRule), parts[0]),
                        (ValidationStatus)Enum.Parse(typeof(ValidationStatus), parts[1]),
                        parts[3],
                        bool.Parse(parts[2])));
                }
            }
            return new ValidationRuleBase(database);
        }
    }
}
