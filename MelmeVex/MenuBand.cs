/*
 * Holds a tagged, titled band with lower and upper rate limits, and clamps a given rate into that
 * band.
 */
using System;

namespace MelmeVex
{
	public class MenuBand
	{
		#region public

		#region fields

		public string tag;
		public string title;
		public decimal rmin;
		public decimal rmax;
		
		#endregion

		#region constructor

		public MenuBand()
		{
			this.tag = string.Empty;
			this.title = string.Empty;
			this.rmin = 0M;
			this.rmax = 0M;
		}

		#endregion

		#region methods

		/// <summary>
		/// Clamps rate into rmin..rmax: with 1..5, 7 gives 5. If rmin exceeds rmax, the result is
		/// always rmax, because Math.Min is applied last.
		/// </summary>
		public decimal Validate(decimal rate)
		{
			return Math.Min(this.rmax, Math.Max(this.rmin, rate));
		}

		#endregion

		#endregion
	}
}
