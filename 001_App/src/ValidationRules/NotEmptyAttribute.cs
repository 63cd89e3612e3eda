/*
 * Validation attribute that rejects null and values whose text form is empty. When no message or
 * resource name is configured, it supplies a default message from the string table.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Strings2;

namespace ValidationRules
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class NotEmptyAttribute : DataTypeAttribute
    {
        public NotEmptyAttribute()
            : base(DataType.Text)
        {
        }

        public override string FormatErrorMessage(string name)
        {
            // The default is assigned to ErrorMessage, so it stays set for later calls.
            if (ErrorMessage == null && ErrorMessageResourceName == null)
                ErrorMessage = StringTable.GetString(5266);
            return base.FormatErrorMessage(name);
        }

        public override bool IsValid(object value)
        {
            if (value == null)
                return false;
            // Only null or empty text fails. A single space passes, and so does the number 0,
            // because its text is "0".
            return !string.IsNullOrEmpty(value.ToString());
        }
    }
}
