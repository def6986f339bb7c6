using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Diagnostics.Shared.Validation
{
    /// <summary>
    /// The stored form of the validation rules: one template for each rule.
    /// </summary>
    [DataContract]
    public class ValidationRuleDatabase
    {
        [DataMember]
        public List<ValidationResultTemplate> Rules { get; private set; } = new List<ValidationResultTemplate>();
    }
}
