/*
 * Keeps one Settings object in memory. It is loaded at construction from the file, or built from
 * the defaults when the file cannot be read. Each setter changes it and then writes the whole
 * object back, while the getters read memory only.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Diagnostics.Shared.Services;
using Diagnostics.Shared.Validation;

namespace Diagnostics.Services
{
    /// <summary>
    /// The viewer's settings, kept in one XML file (DiagnosticsSettings.xml in the user's local
    /// application data, beside the launcher's ConnectionHistory.xml) and read back on the next
    /// start. Without the file, the defaults: a refresh every second and the factory rules.
    /// </summary>
    public class SettingsService : ISettingsService
    {
        public static readonly TimeSpan DefaultRefreshDelay = TimeSpan.FromSeconds(1);

        private static readonly DataContractSerializer Serializer = new DataContractSerializer(typeof(Settings));
        private readonly string fileName;
        private readonly Settings settings;

        public SettingsService()
            : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DiagnosticsSettings.xml"))
        {
        }

        public SettingsService(string fileName)
        {
            this.fileName = fileName;
            // Read returns null for a missing, unreadable or malformed file, and the defaults are
            // used. No file is created until a setter runs.
            settings = Read(fileName) ?? new Settings { RefreshDelay = DefaultRefreshDelay, Rules = ValidationRuleBase.CreateDefaults().Database };
        }

        public TimeSpan GetRefreshDelay() => settings.RefreshDelay;

        public void SetRefreshDelay(TimeSpan delay)
        {
            settings.RefreshDelay = delay;
            // The in-memory value has already changed when Write runs, so an IO failure reaches
            // the caller with the two out of step.
            Write();
        }

        /// <summary>
        /// Builds a new rule base on each call. It shares settings.Rules as its Database, so edits
        /// made through it reach the stored settings but are written only by a later setter. A file
        /// without a Rules element leaves Rules null, and the constructor then throws.
        /// </summary>
        public ValidationRuleBase GetValidationRuleBase() => new ValidationRuleBase(settings.Rules);

        public void SetValidationRuleBase(ValidationRuleBase ruleBase)
        {
            settings.Rules = ruleBase.Database;
            Write();
        }

        private static Settings Read(string fileName)
        {
            try
            {
                using (var stream = File.OpenRead(fileName))
                {
                    return (Settings)Serializer.ReadObject(stream);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is SerializationException || ex is System.Xml.XmlException)
            {
                // Only IO, serialization and XML errors fall back to the defaults. A missing file
                // is an IOException; UnauthorizedAccessException is not one and propagates.
                return null;
            }
        }

        private void Write()
        {
            // GetFullPath gives a bare file name a directory, and CreateDirectory creates any
            // missing folders and does nothing when they exist.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            // File.Create truncates the existing file. A write that stops part-way leaves XML that
            // Read rejects, so the next start uses the defaults.
            using (var stream = File.Create(fileName))
            {
                Serializer.WriteObject(stream, settings);
            }
        }

        /// <summary>
        /// The contract name fixes the root element whatever the class is called. The member names
        /// come from the property names, so renaming a property loses that value from existing
        /// files.
        /// </summary>
        [DataContract(Name = "DiagnosticsSettings", Namespace = "")]
        private class Settings
        {
            [DataMember]
            public TimeSpan RefreshDelay { get; set; }

            [DataMember]
            public ValidationRuleDatabase Rules { get; set; }
        }
    }
}
