using System;
using System.Globalization;

namespace Library
{
	/// <summary>
	/// Text to value and back in one culture-free form, for markup and files. Empty text reads
	/// as the type's empty value.
	/// </summary>
	public class MyConvert
	{
		public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

		public static string ToString(object value)
		{
			if (value == null) return String.Empty;
			if (value is DateTime) return ((DateTime)value).ToString(DateFormat, CultureInfo.InvariantCulture);
			if (value is IFormattable) return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
			return value.ToString();
		}

		public static DateTime ToDateTime(string text)
		{
			if (text.Trim().Length == 0) return new DateTime(0);
			return DateTime.Parse(text, CultureInfo.InvariantCulture);
		}

		public static int ToInt32(string text)
		{
			if (text.Trim().Length == 0) return 0;
			return Int32.Parse(text, NumberStyles.Any, CultureInfo.InvariantCulture);
		}

		public static long ToInt64(string text)
		{
			if (text.Trim().Length == 0) return 0;
			return Int64.Parse(text, NumberStyles.Any, CultureInfo.InvariantCulture);
		}

		public static decimal ToDecimal(string text)
		{
			if (text.Trim().Length == 0) return 0;
			return Decimal.Parse(text, NumberStyles.Any, CultureInfo.InvariantCulture);
		}

		public static float ToSingle(string text)
		{
			if (text.Trim().Length == 0) return 0;
			return Single.Parse(text, NumberStyles.Any, CultureInfo.InvariantCulture);
		}

		public static bool ToBoolean(string text)
		{
			if (text.Trim().Length == 0) return false;
			return Boolean.Parse(text.Trim());
		}
	}
}
