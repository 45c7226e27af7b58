/*
 * Declares the integer codes kept in finance records: account types, closing states and modes,
 * contract status, debit or credit class, automatic debit and credit actions, clearing states,
 * closing reasons, notice kinds, payment methods and loan modes. Callers cast these to long to
 * compare them against stored fields.
 */
using System;

namespace MelmeVex
{

#region Account.Type

	public enum AccountType : int
	{
		/// <summary>
		/// All is -1, apart from the 0 to 3 type codes.
		/// </summary>
		All       = -1,
		Term      = 0,
		Universal = 1,
		Saving    = 2,
		Loan      = 3
	}
#endregion

#region FinanceClosed.Closed

	public enum ClosedState : int
	{
		Pending  = 0,
		Redeemed = 1,
		Canceled = 2
	}
#endregion

#region FinanceClosed.Mode

	public enum CloseMode : int
	{
		None    = 0,
		Mature  = 1,
		Lapse   = 2
	}
#endregion

#region FinanceTransaction.OpenState

	public enum ContractStatus : int
	{
		Unknown      = 0,
		IssueBusy    = 1,
		IssueLock    = 2,
		NotOpen      = 3,

		Open         = 4,
		Closed       = 5,
		Lapsed       = 6,

		ReinstateBusy   = 7,
		ReinstateLock   = 8,
		ReinstatePeriod = 9
	}
#endregion

#region FinanceTransaction.Class

	/// <summary>
	///  Enum Classification of ledger statements
	/// </summary>

	public enum MyClass : int
	{
		/// <summary>
		/// StreamTrans treats Debit as raising and Credit as lowering the amount owed on
		/// credit-class accounts.
		/// </summary>
		Debit   = 0,
		Credit  = 1
	}
#endregion

#region FinanceTransaction.AutoAction

	public enum ActionDebit : int
	{
		Invoice    = 0,
		Reinstate  = 1,
		Fee        = 2,
		Reverse    = 3,
		Lapse      = 4,
		Cancel     = 5,
		Statement  = 6,
		Transfer   = 7
	}

	public enum ActionCredit : int
	{
		Payment      = 0,
		Refund       = 1,
		Withdrawal   = 2,
		Loan         = 3,
		Surrender    = 4,
		Benefit      = 5
	}
#endregion

#region FinanceTransaction.ClearedState

	public enum ClearedState : int
	{
		Ignore   = 0,
		Pending  = 1,
		Approved = 2,
		/// <summary>
		/// Credits in the Declined state are left out of every StreamTrans running balance.
		/// </summary>
		Declined = 3
	}
#endregion

#region EnumProcessClosed

	public enum MyClosed : int
	{
		Manual     = 0,
		Lapse      = 1,
		Cancel     = 2,
		Claim      = 3,
		Surrender  = 4,
		Mature     = 5,
		Expire     =	6
	}
#endregion

#region EnumNotifyType

	public enum NotifyType : int
	{
		Invoice    = 0,
		Statement  = 1,
		Processing = 2,
		Rebate     = 3,
		Lapse      = 4,
		Mature     = 5
	}
#endregion

#region EnumPaymentMethod

	public enum PaymentMethod : int
	{
		Cash   = 0,
		/// <summary>
		/// Check payments are what CheckReserveList holds back.
		/// </summary>
		Check  = 1,
		Debit  = 2,
		Credit = 3
	}

	public enum LoanMode : int
	{
		Funds  = 0,
		Credit = 1,
		Fixed  = 2
	}
#endregion

}
