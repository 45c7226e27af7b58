using System;

namespace DataNetCommon
{
	/// <summary>
	/// Accounts named by a number and a name.
	/// </summary>
	public class DataNetAccount
	{
		/// <summary>
		/// Two accounts are the same when their numbers match; when either has no number, when
		/// their names match. Case is ignored.
		/// </summary>
		public static bool IsMatch(string number_a, string name_a, string number_b, string name_b)
		{
			if (number_a.Length > 0 && number_b.Length > 0)
			{
				return String.Compare(number_a, number_b, true) == 0;
			}
			return String.Compare(name_a, name_b, true) == 0;
		}
	}
}
