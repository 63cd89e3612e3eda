using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;

namespace Validation.Range
{
    /// <summary>
    /// Valid when the value is a number not below the minimum.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class MinimumValueAttribute : ValidationAttribute
    {
        private readonly int minimum;

        public MinimumValueAttribute(int minimum)
        {
            this.minimum = minimum;
        }

        public override bool IsValid(object value)
        {
            return value != null && Convert.ToDouble(value, CultureInfo.InvariantCulture) >= minimum;
        }
    }
}
