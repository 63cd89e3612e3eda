/*
 * View model that answers per-property validation requests by running the DataAnnotations
 * attributes on the named property. It also keeps an overall IsValid flag.
 * PropertyChangedCompleted recomputes that flag, and Validate runs it with an empty column name
 * and returns the result.
 */
using ValidationViewModels;
using Strings2;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace ViewModels
{
    public class ValidatedModel : ValidatedViewModel
    {
        public ValidatedModel()
        {
        }

        public override string this[string columnName]
        {
            get
            {
                // MemberName ties the context, and so the attributes' messages, to the requested
                // property.
                ValidationContext vc = new ValidationContext(this, serviceProvider: null, items: null);
                vc.MemberName = columnName;

                ICollection<ValidationResult> validationResults = new List<ValidationResult>();

                // Found by reflection. A name that matches no public property makes GetProperty
                // return null, and the GetValue call then throws.
                Validator.TryValidateProperty(this.GetType().GetProperty(columnName).GetValue(this, null), vc, validationResults);

                if (validationResults.Count > 0)
                {
                    // All messages are joined with newlines. An empty string means the property
                    // passed.
                    return String.Join(Environment.NewLine, validationResults.Select(results => results.ErrorMessage).ToArray());
                }
                return string.Empty;
            }
        }

        public override string Error { get => base.Error; }

        bool isValid;
        /// <summary>
        /// 数据验证
        /// </summary>
        public bool IsValid
        {
            get { return isValid; }
            protected set
            {
                isValid = value;
            }
        }

        /// <summary>
        /// 最终验证
        /// </summary>
        /// <returns></returns>
        public bool Validate()
        {
            PropertyChangedCompleted(string.Empty);
            return isValid;
        }

        protected override void PropertyChangedCompleted(string columnName)
        {
            // For the one column name read from the string table, IsValid is left unchanged.
            // Validate passes an empty string.
            if (columnName != StringTable.GetString(5318))
            {
                // Valid only when Error is empty and the two counts supplied by the base class are
                // equal.
                if (string.IsNullOrEmpty(Error) && GetValidPropertyCount() == GetValidatedPropertyCount())
                {
                    IsValid = true;
                }
                else
                {
                    IsValid = false;
                }
            }
        }
    }
}
