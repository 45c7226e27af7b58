using System;

namespace Library
{
	/// <summary>
	/// A person's age in whole years on a date, from the date of birth.
	/// </summary>
	public class PersonAge
	{
		/// <summary>
		/// The age at the last birthday, today.
		/// </summary>
		public static int CalcAgeLast(DateTime birth)
		{
			return CalcAgeLast(birth, DateTime.Today);
		}

		/// <summary>
		/// The age at the last birthday on or before the date; one born on 29 February has a
		/// birthday on 28 February in other years.
		/// </summary>
		public static int CalcAgeLast(DateTime birth, DateTime date)
		{
			int age = date.Year - birth.Year;
			if (birth.Date.AddYears(age) > date.Date) age--;
			return age;
		}

		/// <summary>
		/// The age at the nearest birthday: from six months after a birthday the next age counts.
		/// </summary>
		public static int CalcAgeNearest(DateTime birth, DateTime date)
		{
			int age = CalcAgeLast(birth, date);
			if (birth.Date.AddYears(age).AddMonths(6) <= date.Date) age++;
			return age;
		}
	}
}
