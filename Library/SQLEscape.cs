namespace Library
{
	/// <summary>
	/// Text put inside a quoted SQL literal ('…'): each single quote doubled.
	/// </summary>
	public class SQLEscape
	{
		public static string Out(string text)
		{
			return text.Replace("'", "''");
		}
	}
}
