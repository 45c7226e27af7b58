namespace DataNetCommon
{
	/// <summary>
	/// How payments by cheque are handled.
	/// </summary>
	public class PayCheck
	{
		/// <summary>
		/// The funds of a cheque are held back for this many days after it is paid in.
		/// </summary>
		public class Funds
		{
			public int days;
		}

		public Funds funds = new Funds();
	}
}
