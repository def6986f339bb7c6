using System;
using Diagnostics.Shared.Validation;

namespace Diagnostics.Shared.Services
{
    /// <summary>
    /// The viewer's stored settings.
    /// </summary>
    public interface ISettingsService
    {
        /// <summary>
        /// The delay between refreshes of the diagnostics.
        /// </summary>
        TimeSpan GetRefreshDelay();

        void SetRefreshDelay(TimeSpan delay);

        ValidationRuleBase GetValidationRuleBase();

        void SetValidationRuleBase(ValidationRuleBase ruleBase);
    }
}
