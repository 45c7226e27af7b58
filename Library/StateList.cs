using System;
using System.Collections;
using Library;

namespace DataNetCommon
{
	/// <summary>
	/// The states a product is sold in (States, of StateItem, in order) and the one a new entry
	/// starts with (Default, a state code).
	/// </summary>
	public class StateList
	{
		public ArrayList States = new ArrayList();
		public string Default = String.Empty;

		public StateList()
		{
		}

		/// <summary>
		/// A copy of list, its own to change.
		/// </summary>
		public StateList(StateList list)
		{
			foreach (StateItem s in list.States)
			{
				States.Add(new StateItem(s.StateCode, s.StateName));
			}
			Default = list.Default;
		}

		/// <summary>
		/// Takes the states of a token file, a "Code=Name" line each: a code the list holds gets
		/// the new name, another is added at the end.
		/// </summary>
		public void Override(InitFile file)
		{
			foreach (string code in file.Tokens)
			{
				StateItem item = null;
				foreach (StateItem s in States)
				{
					if (String.Compare(s.StateCode, code, true) == 0) item = s;
				}
				if (item == null) States.Add(new StateItem(code, file.GetString(code)));
				else item.StateName = file.GetString(code);
			}
		}
	}
}
