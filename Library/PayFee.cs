using System;

namespace DataNetCommon
{
	/// <summary>
	/// The fee taken from a payment, as a share of the gross amount paid (0.05 for 5%). A
	/// contract plug-in puts one in a packet under "PayFee".
	/// </summary>
	public class PayFee
	{
		public decimal Rate;

		public PayFee(decimal rate)
		{
			Rate = rate;
		}

		/// <summary>
		/// The gross amount to pay so that the net amount is left once the fee is taken, and that
		/// fee, both to the cent: a net 95.00 at 5% gives gross 100.00 and fee 5.00.
		/// </summary>
		public void CalcGross(ref decimal gross, ref decimal fee, decimal net)
		{
			gross = Math.Round(net / (1 - Rate), 2);
			fee = gross - net;
		}
	}
}
