namespace Library
{
	/// <summary>
	/// SQL conditions on the columns of a row.
	/// </summary>
	public class SQLWhere
	{
		/// <summary>
		/// The rows whose name may be the one given: NameLast the same whatever the case, and
		/// NameFirst and NameMiddle each the same as the part given or the start of it, or starting
		/// with it ("J" and "John" may be one name); an empty part matches any.
		/// </summary>
		public static string Name(string first, string middle, string last)
		{
			return "UPPER(NameLast) = UPPER('" + SQLEscape.Out(last) + "') AND " + Part("NameFirst", first) + " AND " + Part("NameMiddle", middle);
		}

		/// <summary>
		/// The column and the text, each cut to the length of the other, the same whatever the case.
		/// </summary>
		private static string Part(string column, string text)
		{
			return "UPPER(SUBSTR(" + column + ", 1, " + text.Length + ")) = UPPER(SUBSTR('" + SQLEscape.Out(text) + "', 1, LENGTH(" + column + ")))";
		}
	}
}
