/*
 * Declares integer codes for payment event kinds, from Unknown at 0 through TransactionSurrender
 * at 8.
 */
namespace MelmeVex
{
#region EnumPayEventType

	public enum PayEventType : int
	{
		Unknown    = 0,
		GroupPayment = 1,
		ReservationPayment    = 2,
		ReservationRefund  = 3,
		TransactionPayment     = 4,
		TransactionRefund   = 5,
		TransactionWithdrawal    = 6,
		TransactionLoan    = 7,
		TransactionSurrender      = 8,
	}
#endregion
}
