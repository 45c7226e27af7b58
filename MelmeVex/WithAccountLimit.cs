using Library;

namespace MelmeVex
{
	/// <summary> Save block transaction. </summary>
	public class WithAccountLimit
	{
		public bool Enabled;
		public decimal AmountMin;
		public decimal AmountMax;
		public WithAccountLimit(
			Packet d_limit
			)
		{
			// The limits come straight from the packet; nothing here checks that AmountMin is at
			// most AmountMax.
			Enabled = d_limit.GetBoolean("FOut");
			AmountMin = d_limit.GetDecimal("FOutMin");
			AmountMax = d_limit.GetDecimal("FOutMax");
		}
	} // End of class.
} // End of namespace.
