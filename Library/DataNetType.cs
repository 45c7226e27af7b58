namespace DataNetCommon
{
	/// <summary>
	/// The type of a row: its table and the extension that made it ("Household.TelnoVio"), the
	/// table alone when it has none.
	/// </summary>
	public class DataNetType
	{
		public static string Join(string table, string extension)
		{
			return extension.Length > 0 ? table + "." + extension : table;
		}
	}
}
