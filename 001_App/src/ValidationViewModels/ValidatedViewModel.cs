/*
 * Validates view-model properties from their DataAnnotations attributes. The constructor reflects
 * over the runtime type once and caches each attributed property's attributes and getter under the
 * property name. The indexer and Error run those attributes on demand for IDataErrorInfo binding.
 * The error count reported through IValidationChangeListener is subtracted from the count of valid
 * properties.
 */
namespace ValidationViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Reflection;

    using Observable;
    using Validation2;

    public class ValidatedViewModel : NotifyPropertyChangedBase, IDataErrorInfo, IValidationChangeListener
    {
        /// <summary>
        /// Both dictionaries are built with the same filter, so they hold the same keys. Error and
        /// GetValidPropertyCount rely on this when they index propertyGetters.
        /// </summary>
        private readonly Dictionary<string, Func<ValidatedViewModel, object>> propertyGetters;
        private readonly Dictionary<string, ValidationAttribute[]> validators;
        public virtual string this[string propertyName]
        {
            get
            {
                // Properties without validation attributes return an empty string, meaning no
                // error.
                if (propertyGetters.ContainsKey(propertyName))
                {
                    var propertyValue = propertyGetters[propertyName](this);
                    // Each failing attribute adds one message. For example, two failures produce
                    // two lines.
                    string[] results = validators[propertyName].Where(v => v.IsValid(propertyValue) == false).Select(v => v.FormatErrorMessage(propertyName)).ToArray();
                    return string.Join(Environment.NewLine, results);
                }
                return string.Empty;
            }
        }
        public virtual string Error
        {
            get
            {
                // Checks every attributed property, not just one.
                string[] results = validators.SelectMany(validator => validator.Value, (validator, attribute) => new { validator, attribute })
                    .Where(t => t.attribute.IsValid(propertyGetters[t.validator.Key](this)) == false).Select(t => t.attribute.FormatErrorMessage(t.validator.Key)).ToArray();
                return string.Join(Environment.NewLine, results);
            }
        }
        private int validationExceptionCount = 0;
        public int GetValidationExceptionCount()
        {
            return validationExceptionCount;
        }
        public void SetValidationExceptionCount(int count)
        {
            validationExceptionCount = count;
        }
        public void ValidationExceptionsChanged(int count)
        {
            SetValidationExceptionCount(count);
        }
        public int GetValidPropertyCount()
        {
            // For example, 5 validated properties with 4 passing and 1 reported exception give 3.
            return validators.Count(v => v.Value.All(attribute => attribute.IsValid(propertyGetters[v.Key](this)))) - GetValidationExceptionCount();
        }
        public int GetValidatedPropertyCount()
        {
            return validators.Count();
        }
        private ValidationAttribute[] GetValidationAttributes(PropertyInfo property)
        {
            // Passing inherit as true also collects attributes declared on overridden base
            // properties.
            return (ValidationAttribute[])property.GetCustomAttributes(typeof(ValidationAttribute), true);
        }
        private Func<ValidatedViewModel, object> CreatePropertyGetter(PropertyInfo property)
        {
            return viewmodel => property.GetValue(viewmodel, null);
        }
        public ValidatedViewModel()
        {
            // GetType() returns the runtime subclass, so the properties it declares are included.
            validators = GetType().GetProperties().Where(p => GetValidationAttributes(p).Length != 0).ToDictionary(p => p.Name, p => GetValidationAttributes(p));
            propertyGetters = GetType().GetProperties().Where(p => GetValidationAttributes(p).Length != 0).ToDictionary(p => p.Name, p => CreatePropertyGetter(p));
        }
    }
}
