using System;
using System.Globalization;
using System.Management;

namespace TypeConversion
{
	public static class ConvertExtensions
	{
		/// <summary>
		/// Converts a value (such as a WMI property) to the given type: null gives the type's
		/// default, Nullable&lt;T&gt; converts to T, and a WMI date string converts to DateTime.
		/// </summary>
		public static object ConvertToType(Type type, object value)
		{
			Type target = Nullable.GetUnderlyingType(type) ?? type;
			if (value == null)
				return type.IsValueType && target == type ? Activator.CreateInstance(type) : null;
			if (target.IsInstanceOfType(value))
				return value;
			if (target == typeof(DateTime) && value is string date)
				return ManagementDateTimeConverter.ToDateTime(date);
			return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
		}
	}
}
