using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

namespace Diagnostics.Shared.Utilities
{
    /// <summary>
    /// Reads and writes objects as XML files with XmlSerializer.
    /// </summary>
    public static class XmlSerializationUtilities
    {
        /// <summary>
        /// The object in the file, or fallback when the file is missing or cannot be read.
        /// </summary>
        public static T TryFromFile<T>(string fileName, T fallback)
        {
            try
            {
                using (var stream = File.OpenRead(fileName))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is InvalidOperationException)
            {
                Trace.WriteLine($"Could not read {fileName}: {ex.Message}");
                return fallback;
            }
        }

        /// <summary>
        /// Writes the object to the file, creating the file and its folder as needed.
        /// </summary>
        public static void ToFile<T>(T value, string fileName)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            using (var stream = File.Create(fileName))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, value);
            }
        }
    }
}
