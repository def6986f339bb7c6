using System;

namespace SDK.Shared
{
    /// <summary>
    /// Argument checks shared by the SDK layers.
    /// </summary>
    public static class ValueGuards
    {
        /// <summary>
        /// Throws when the value is null, else returns it so that calls can be chained.
        /// </summary>
        public static T ThrowIfNull<T>(this T value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
            return value;
        }

        public static string ThrowIfNullOrEmpty(this string value, string name)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("Value cannot be null or empty.", name);
            }
            return value;
        }
    }
}
