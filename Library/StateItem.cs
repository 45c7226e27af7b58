namespace DataNetCommon
{
	/// <summary>
	/// A state of a country: its code ("CA") and its name.
	/// </summary>
	public class StateItem
	{
		public string StateCode;
		public string StateName;

		public StateItem(string code, string name)
		{
			StateCode = code;
			StateName = name;
		}
	}
}
