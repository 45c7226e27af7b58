using System.Windows.Forms;

namespace Library
{
	/// <summary>
	/// Asks the host for a menu of usual values of the field input (of the kind type, such as
	/// "BankName"), to fill input with the one chosen.
	/// </summary>
	public delegate void CallbackDefaultMenu(TextBox input, string type);
}
