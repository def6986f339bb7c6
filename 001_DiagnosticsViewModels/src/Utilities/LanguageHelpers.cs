using System;
using System.Text.RegularExpressions;
using Diagnostics.Inspectors.GraphicsCards;

namespace Diagnostics.ViewModels.Utilities
{
    /// <summary>
    /// Turns raw values into the text the views show.
    /// </summary>
    public static class LanguageHelpers
    {
        /// <summary>
        /// The text of a driver status code: 0 is "Okay", another code an error with its number,
        /// null (unknown or invalid data) "Unknown", or empty when emptyForUnknown.
        /// </summary>
        public static string DriverStatusToHumanString(int? statusCode, bool emptyForUnknown)
        {
            if (statusCode == null)
            {
                return emptyForUnknown ? string.Empty : "Unknown";
            }
            return statusCode == 0 ? "Okay" : $"Error 0x{statusCode:X}";
        }

        /// <summary>
        /// An enum value as words: "AuthenticationSuccess" reads "Authentication Success",
        /// "Application_Specific" "Application Specific".
        /// </summary>
        public static string ToHumanString(this Enum value)
        {
            return Regex.Replace(value.ToString().Replace('_', ' '), "(?<=[a-z0-9])(?=[A-Z])", " ");
        }

        public static string ToHumanString(this TwinErrorCode? value)
        {
            return value.HasValue ? ToHumanString((Enum)value.Value) : "Unknown";
        }
    }
}
