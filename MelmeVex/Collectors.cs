namespace MelmeVex
{
	/// <summary>
	/// A simple delegate that returns the main account
	/// for the root branch of agents, ie. Insurance Co.
	/// </summary>

	public delegate Library.TableBasic CallbackPayoutRoot();

	/// <summary>
	/// A simple delegate that returns the main account
	/// for the parent branch of agents, typically
	/// an agency.
	/// </summary>

	public delegate Library.TableBasic CallbackPayoutCashier();

	/// <summary>
	/// Simple notification mechanism for forcing a form to update its data
	/// and its presentation.  Currently the only instance for this
	/// mechanism is the cheque printer feedback routine.
	/// 
	/// Created to notify the client table to update the
	/// account table balance without having to wait for the
	/// next database polling operation.
	/// </summary>

	public delegate void CallbackNotifyView( System.Windows.Forms.Form Parent, string ID );
}
