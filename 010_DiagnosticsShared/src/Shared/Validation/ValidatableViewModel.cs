using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Diagnostics.Shared.Model;
using Diagnostics.Shared.Model.HardwareInformation;
using Diagnostics.Shared.Services;
using Diagnostics.Shared.Validation.Rules;
using SDK.HWMonitorManaged;

namespace Diagnostics.Shared.Validation
{
    /// <summary>
    /// A view model whose values are validated. Each registered name, a field (with a rule or
    /// without one) or a child view model, has a result; a group's result is the worst of its
    /// members'. The view model's own result is the worst of its fields' and children's; one with
    /// nothing registered keeps the result it was given. A field is evaluated on Revalidate and
    /// whenever PropertyChanged names it; a child's result is followed as it changes.
    /// </summary>
    public abstract class ValidatableViewModel : ViewModel.ViewModel
    {
        private readonly object registrations = new object();
        private readonly Dictionary<string, Func<ValidationResult>> fields = new Dictionary<string, Func<ValidationResult>>();
        private readonly Dictionary<string, ValidatableViewModel> children = new Dictionary<string, ValidatableViewModel>();
        private readonly Dictionary<string, List<string>> groups = new Dictionary<string, List<string>>();
        private readonly Dictionary<string, ValidationResult> results = new Dictionary<string, ValidationResult>();
        private ValidationRuleBase ruleBase;
        private IHardwareInformationService hardwareInformationService;
        private ValidationResult validationResult = new ValidationResult(ValidationStatus.None);
        private bool isSetUp;
        private bool hasValidated;

        protected ValidatableViewModel()
        {
            PropertyChanged += (sender, e) =>
            {
                Func<ValidationResult> validate = null;
                lock (registrations)
                {
                    if (e.PropertyName == null || !fields.TryGetValue(e.PropertyName, out validate))
                    {
                        return;
                    }
                }
                SetResult(e.PropertyName, validate?.Invoke());
            };
        }

        /// <summary>
        /// The overall result of this view model.
        /// </summary>
        public ValidationResult ValidationResult
        {
            get { return validationResult; }
            protected set { ChangeAndNotify(ref validationResult, value); }
        }

        /// <summary>
        /// The result of a registered field, child or group (null for a name with none), for views
        /// to show beside the value.
        /// </summary>
        public ValidationResult this[string name]
        {
            get
            {
                lock (registrations)
                {
                    if (groups.TryGetValue(name, out var members))
                    {
                        return Worst(members.Select(ResultOf));
                    }
                    return ResultOf(name);
                }
            }
        }

        public void SetRuleDatabase(ValidationRuleBase ruleBase)
        {
            this.ruleBase = ruleBase;
            foreach (var child in Children())
            {
                child.SetRuleDatabase(ruleBase);
            }
        }

        /// <summary>
        /// Registers this view model's fields, children and groups, once.
        /// </summary>
        public void SetupValidationRules(IHardwareInformationService hardwareInformationService)
        {
            this.hardwareInformationService = hardwareInformationService;
            if (!isSetUp)
            {
                isSetUp = true;
                SetupValidationRulesOverride();
            }
        }

        /// <summary>
        /// Evaluates every field and child again, then this view model's result.
        /// </summary>
        public void Revalidate()
        {
            hasValidated = true;
            foreach (var child in Children())
            {
                child.Revalidate();
            }
            KeyValuePair<string, Func<ValidationResult>>[] fieldsNow;
            lock (registrations)
            {
                fieldsNow = fields.ToArray();
            }
            foreach (var field in fieldsNow)
            {
                StoreResult(field.Key, field.Value?.Invoke());
            }
            UpdateValidationResult();
        }

        protected virtual void SetupValidationRulesOverride()
        {
        }

        /// <summary>
        /// The result of a rule in the current rule base: its status and message when enabled, a
        /// None result when disabled or unknown.
        /// </summary>
        protected ValidationResult CreateResultForRule(ValidationRule rule)
        {
            ValidationResultTemplate template = null;
            return ruleBase != null && ruleBase.ValidationResultsMap.TryGetValue(rule, out template)
                ? template.CreateValidationResult()
                : new ValidationResult(ValidationStatus.None);
        }

        /// <summary>
        /// A field with no rule: it is never flagged.
        /// </summary>
        protected void AddValidatedField(string fieldName)
        {
            AddValidatedField(fieldName, null);
        }

        protected void AddValidatedField(string fieldName, Func<ValidationResult> validate)
        {
            lock (registrations)
            {
                fields[fieldName] = validate;
            }
            if (hasValidated)
            {
                SetResult(fieldName, validate?.Invoke());
            }
        }

        /// <summary>
        /// Registers a child: it takes this view model's rule base and hardware information, is
        /// set up, and its result counts towards this one's.
        /// </summary>
        protected void AddValidatedChild(string name, ValidatableViewModel child)
        {
            lock (registrations)
            {
                children[name] = child;
            }
            child.PropertyChanged += OnChildPropertyChanged;
            child.SetRuleDatabase(ruleBase);
            child.SetupValidationRules(hardwareInformationService);
            if (hasValidated)
            {
                child.Revalidate();
                UpdateValidationResult();
            }
        }

        protected void AddToGroup(string groupName, params string[] memberNames)
        {
            lock (registrations)
            {
                if (!groups.TryGetValue(groupName, out var members))
                {
                    groups[groupName] = members = new List<string>();
                }
                members.AddRange(memberNames);
            }
        }

        /// <summary>
        /// Removes a field or child, so that its name can be registered again as either.
        /// </summary>
        protected void RemoveValidatable(string name)
        {
            ValidatableViewModel child;
            lock (registrations)
            {
                fields.Remove(name);
                results.Remove(name);
                if (children.TryGetValue(name, out child))
                {
                    children.Remove(name);
                }
            }
            if (child != null)
            {
                child.PropertyChanged -= OnChildPropertyChanged;
            }
            UpdateValidationResult();
        }

        /// <summary>
        /// A counter that should stay at zero: above zero it gives the rule's result.
        /// </summary>
        protected void AddValidatedDisplayPortCounterField(string field, ValidationRule rule, Func<int> value)
        {
            AddValidatedField(field, () => value() > 0 ? CreateResultForRule(rule) : CreateResultForRule(ValidationRule.None));
        }

        #region Hardware readings

        // A reading is checked against the acceptable range for its parameter on the hardware
        // model (then "default") that the hardware information service knows; outside the range
        // it gives the rule of that kind of reading, inside or not measured (null) no problem.

        protected void AddValidatedHardwareField(string field, ChassisParameter parameter, BackplaneInformationModel backplane, MotherboardInformation motherboard, Func<float?> value)
        {
            var rule = parameter.ToString().StartsWith("FAN") ? ValidationRule.ChassisFanStatus
                : parameter == ChassisParameter.TEMP_SBC ? ValidationRule.ChassisCpuTemperature
                : parameter.ToString().StartsWith("TEMP") ? ValidationRule.ChassisTemperature
                : ValidationRule.InvalidValueGiven;
            AddHardwareField(field, parameter, rule, value, backplane?.Model, motherboard?.Model);
        }

        protected void AddValidatedHardwareField(string field, ChassisPsuParameter parameter, MotherboardInformation motherboard, Func<float?> value)
        {
            var rule = parameter == ChassisPsuParameter.CHASSIS_PSU_TEMPERATURE ? ValidationRule.ChassisPsuTemperature : ValidationRule.ChassisPsuFailure;
            AddHardwareField(field, parameter, rule, value, motherboard?.Model);
        }

        protected void AddValidatedHardwareField(string field, CpuParameter parameter, string key, Func<float?> value)
        {
            var rule = parameter == CpuParameter.CPU_TEMPERATURE ? ValidationRule.ChassisCpuTemperature : ValidationRule.InvalidValueGiven;
            AddHardwareField(field, parameter, rule, value, key);
        }

        protected void AddValidatedHardwareField(string field, VisionParameter parameter, CaptureCardInformationModel information, Func<float?> value)
        {
            var rule = parameter == VisionParameter.VISION_TEMPERATURE ? ValidationRule.CaptureCardTemperature : ValidationRule.InvalidValueGiven;
            AddHardwareField(field, parameter, rule, value, information?.Model);
        }

        protected void AddValidatedHardwareField(string field, GpuParameter parameter, DisplayCardInformationModel information, Func<float?> value)
        {
            var rule = parameter == GpuParameter.GPU_TEMPERATURE ? ValidationRule.OutputDeviceTemperature : ValidationRule.OutputDeviceStatus;
            AddHardwareField(field, parameter, rule, value, information?.Model);
        }

        protected void AddValidatedHardwareField(string field, SqxParameter parameter, SQXCardInformationModel information, Func<float?> value)
        {
            var rule = parameter.ToString().EndsWith("TEMPERATURE") ? ValidationRule.SqxCardOverheated : ValidationRule.InvalidValueGiven;
            AddHardwareField(field, parameter, rule, value, information?.Model);
        }

        private void AddHardwareField(string field, Enum parameter, ValidationRule rule, Func<float?> value, params string[] models)
        {
            AddValidatedField(field, () =>
            {
                var reading = value();
                var limits = hardwareInformationService?.GetLimits(parameter.ToString(), models);
                return reading.HasValue && limits != null && (reading < limits.Minimum || reading > limits.Maximum)
                    ? CreateResultForRule(rule)
                    : CreateResultForRule(ValidationRule.None);
            });
        }

        #endregion

        private IEnumerable<ValidatableViewModel> Children()
        {
            lock (registrations)
            {
                return children.Values.Distinct().ToArray();
            }
        }

        private ValidationResult ResultOf(string name)
        {
            if (children.TryGetValue(name, out var child))
            {
                return child.ValidationResult;
            }
            return results.TryGetValue(name, out var result) ? result : null;
        }

        private static ValidationResult Worst(IEnumerable<ValidationResult> all)
        {
            ValidationResult worst = null;
            foreach (var result in all.Where(result => result != null))
            {
                if (worst == null || result.Status > worst.Status)
                {
                    worst = result;
                }
            }
            return worst ?? new ValidationResult(ValidationStatus.None);
        }

        private void StoreResult(string name, ValidationResult result)
        {
            lock (registrations)
            {
                if (fields.ContainsKey(name))
                {
                    results[name] = result ?? new ValidationResult(ValidationStatus.None);
                }
            }
            OnNamedPropertyChanged("Item[]");
        }

        private void SetResult(string name, ValidationResult result)
        {
            StoreResult(name, result);
            UpdateValidationResult();
        }

        private void UpdateValidationResult()
        {
            ValidationResult[] all;
            lock (registrations)
            {
                if (fields.Count == 0 && children.Count == 0)
                {
                    return;
                }
                all = fields.Keys.Concat(children.Keys).Select(ResultOf).ToArray();
            }
            ValidationResult = Worst(all);
        }

        private void OnChildPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ValidationResult))
            {
                UpdateValidationResult();
                OnNamedPropertyChanged("Item[]");
            }
        }
    }
}
