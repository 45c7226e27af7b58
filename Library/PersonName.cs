using System;

namespace Library
{
	/// <summary>
	/// A person's name put together from its parts, the middle name as an initial; empty parts
	/// are left out with their separators.
	/// </summary>
	public class PersonName
	{
		/// <summary>
		/// "First M." ("John Q." for John Quincy).
		/// </summary>
		public static string NameFirst(string first, string middle)
		{
			string name = first.Trim();
			middle = middle.Trim();
			if (middle.Length > 0)
			{
				if (name.Length > 0) name += " ";
				name += Char.ToUpper(middle[0]) + ".";
			}
			return name;
		}

		/// <summary>
		/// "First M. Last".
		/// </summary>
		public static string NameFull(string first, string middle, string last)
		{
			return (NameFirst(first, middle) + " " + last.Trim()).Trim();
		}

		/// <summary>
		/// "Last, First M.", the form lists are sorted by.
		/// </summary>
		public static string NameFullReverse(string first, string middle, string last)
		{
			string name = last.Trim();
			string given = NameFirst(first, middle);
			if (given.Length > 0)
			{
				if (name.Length > 0) name += ", ";
				name += given;
			}
			return name;
		}
	}
}
