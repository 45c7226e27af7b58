using System.Text;

namespace Library
{
	/// <summary>
	/// The characters a text is cut down to: Number keeps the digits; Phone keeps the digits and
	/// dials letters as the keypad does (ABC = 2, …, WXYZ = 9).
	/// </summary>
	public enum GenNormalizeChar
	{
		Number,
		Phone
	}

	/// <summary>
	/// Text in a normal form, to match values written in other ways ("(555) 010-2030" and
	/// "555.010.2030").
	/// </summary>
	public class GenNormalize
	{
		private const string Keypad = "22233344455566677778889999";

		public static string Filter(string text, GenNormalizeChar kind)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in text)
			{
				char u = char.ToUpperInvariant(c);
				if (c >= '0' && c <= '9') sb.Append(c);
				else if (kind == GenNormalizeChar.Phone && u >= 'A' && u <= 'Z') sb.Append(Keypad[u - 'A']);
			}
			return sb.ToString();
		}
	}
}
