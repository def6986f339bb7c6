namespace Diagnostics.Shared.Validation
{
    /// <summary>
    /// The status of a validation result, from no problem to the worst.
    /// </summary>
    public enum ValidationStatus
    {
        None = 0,
        Okay = 1,
        Information = 2,
        Warning = 3,
        Error = 4,
    }
}
