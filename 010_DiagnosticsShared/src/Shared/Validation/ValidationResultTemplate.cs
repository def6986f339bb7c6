using System.Runtime.Serialization;
using Diagnostics.Shared.Validation.Rules;

namespace Diagnostics.Shared.Validation
{
    /// <summary>
    /// What a rule gives when it is hit: its status and message, if the rule is enabled.
    /// </summary>
    [DataContract]
    public class ValidationResultTemplate
    {
        public ValidationResultTemplate(ValidationRule rule, ValidationStatus status, string message, bool isEnabled)
        {
            Rule = rule;
            Status = status;
            Message = message;
            IsEnabled = isEnabled;
        }

        [DataMember]
        public ValidationRule Rule { get; private set; }

        [DataMember]
        public ValidationStatus Status { get; private set; }

        [DataMember]
        public string Message { get; private set; }

        [DataMember]
        public bool IsEnabled { get; private set; }

        /// <summary>
        /// The rule's result: its status and message when enabled, a None result when not.
        /// </summary>
        public ValidationResult CreateValidationResult()
        {
            return IsEnabled ? new ValidationResult(Status, Message) : new ValidationResult(ValidationStatus.None);
        }
    }
}
