namespace Diagnostics.Shared.Utilities
{
    public static class MathHelpers
    {
        /// <summary>
        /// The value limited to the range from min to max.
        /// </summary>
        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }
    }
}
