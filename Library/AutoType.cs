using System;
using System.Globalization;

namespace Library
{
	/// <summary>
	/// Gives stored text back the type it reads as: a boolean, a whole number, or text.
	/// </summary>
	public class AutoType
	{
		public static object Data(string text)
		{
			bool b;
			long l;
			if (Boolean.TryParse(text, out b)) return b;
			if (Int64.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return l;
			return text;
		}
	}
}
