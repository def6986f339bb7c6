using System;

namespace Diagnostics.Shared.Validation
{
    /// <summary>
    /// The outcome of validating a value: its status and the message to show.
    /// </summary>
    [Serializable]
    public class ValidationResult
    {
        public ValidationResult(ValidationStatus status, string message = null)
        {
            Status = status;
            Message = message ?? string.Empty;
        }

        public ValidationStatus Status { get; }

        public string Message { get; }

        public override bool Equals(object obj)
        {
            return obj is ValidationResult other && other.Status == Status && other.Message == Message;
        }

        public override int GetHashCode()
        {
            return ((int)Status * 397) ^ Message.GetHashCode();
        }
    }
}
