using System;
using System.Globalization;
using System.Text;

namespace Library
{
	/// <summary>
	/// A parameter of a Canvas text command, where white space and commas would split it: an
	/// underscore stands for a space, and "%hh" for the character of hex code hh (as %2C for a
	/// comma, %5F for an underscore, %25 for a percent sign).
	/// </summary>
	public class CanvasEscape
	{
		public static string In(string text)
		{
			StringBuilder sb = new StringBuilder();
			int code;
			for (int i = 0; i < text.Length; i++)
			{
				char ch = text[i];
				if (ch == '_')
				{
					ch = ' ';
				}
				else if (ch == '%' && i + 2 < text.Length && Int32.TryParse(text.Substring(i + 1, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
				{
					ch = (char)code;
					i += 2;
				}
				sb.Append(ch);
			}
			return sb.ToString();
		}
	}
}
