using System;
using System.Text;
using Library;

namespace MelmeVex
{
	/// <summary>
	/// Copies a Person row into a packet, each key starting with the prefix given ("Client", …).
	/// </summary>
	public class TablePerson
	{
		/// <summary>
		/// With a birth date the age is worked out from it; without one, DOB is left out and the
		/// stored age is given.
		/// </summary>
		public static void Pull(Packet p, TableBasic t, string prefix)
		{
			string first = t["NameFirst"].GetString();
			string middle = t["NameMiddle"].GetString();
			string last = t["NameLast"].GetString();
			p[prefix + "NameFirst"] = first;
			p[prefix + "NameMiddle"] = middle;
			p[prefix + "NameLast"] = last;
			p[prefix + "NameReverse"] = PersonName.NameFullReverse(first, middle, last);
			p[prefix + "Sex"] = t["Sex"].GetInt32();
			if (t["HasDOB"].GetBoolean())
			{
				DateTime dob = t["DateBirth"].GetDateTime();
				p[prefix + "DOB"] = dob;
				p[prefix + "Age"] = PersonAge.CalcAgeLast(dob);
			}
			else
			{
				p[prefix + "Age"] = t["Age"].GetInt32();
			}
			p[prefix + "LifeExpAge"] = t["LifeExpAge"].GetInt32();
		}

		/// <summary>
		/// The notes as a file of UTF-8 text under prefix + "Notes".
		/// </summary>
		public static void PullNotes(Packet p, TableBasic t, string prefix)
		{
			p[prefix + "Notes"] = new UTF8Encoding().GetBytes(t["Notes"].GetString());
		}
	}
}
