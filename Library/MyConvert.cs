using System;
using System.Globalization;

namespace Library
{
	/// <summary>
	/// Values to text and back in one culture-free form, for markup, files and stored fields.
	/// Nothing, or empty text, reads as the type's empty value (DateTime(0) for a date).
	/// </summary>
	public class MyConvert
	{
		public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

		public static string ToString(object value)
		{
			if (value == null) return String.Empty;
			if (value is byte[]) return Convert.ToBase64String((byte[])value);
			if (value is DateTime) return ((DateTime)value).ToString(DateFormat, CultureInfo.InvariantCulture);
			if (value is IFormattable) return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
			return value.ToString();
		}

		public static DateTime ToDateTime(object value)
		{
			return Convert.ToDateTime(Value(value), CultureInfo.InvariantCulture);
		}

		public static int ToInt32(object value)
		{
			return Convert.ToInt32(Value(value), CultureInfo.InvariantCulture);
		}

		public static long ToInt64(object value)
		{
			return Convert.ToInt64(Value(value), CultureInfo.InvariantCulture);
		}

		public static decimal ToDecimal(object value)
		{
			return Convert.ToDecimal(Value(value), CultureInfo.InvariantCulture);
		}

		public static float ToSingle(object value)
		{
			return Convert.ToSingle(Value(value), CultureInfo.InvariantCulture);
		}

		public static bool ToBoolean(object value)
		{
			return Convert.ToBoolean(Value(value), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The value, or null where it is empty text.
		/// </summary>
		private static object Value(object value)
		{
			string s = value as string;
			return s != null && s.Trim().Length == 0 ? null : value;
		}
	}
}
