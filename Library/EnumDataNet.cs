namespace DataNetCommon
{
	/// <summary>
	/// How often a fixed payment falls due (the "Mode" of a fixed loan's data): a stop date is
	/// the start date plus the count of these intervals.
	/// </summary>
	public enum PaymentInterval : int
	{
		Years      = 0,
		Semiannual = 1,
		Quarterly  = 2,
		Months     = 3,
		Weeks      = 4
	}

	/// <summary>
	/// The stored "AutoAction" of an automatic transaction, compared as a long: the Bill codes
	/// are charges of a billing period (BillNone, 0, also marks an automatic payment), while a
	/// Summation or Quotation with a negative net credits charges back.
	/// </summary>
	public enum AutoBillCode : int
	{
		BillNone    = 0,
		BillDaily   = 1,
		BillWeekly  = 2,
		BillMonthly = 3,
		Summation   = 4,
		Quotation   = 5
	}
}
