using System.Windows.Forms;
using System.Xml;

namespace Library
{
	/// <summary>
	/// A message box in the form's language and font scale.
	/// </summary>
	public class MyMessageBox
	{
		/// <summary>
		/// Shows text under heading with the buttons and icon, grown by grow, centred on owner; lang
		/// is the language element that holds FormMessageBox's texts. Gives the button pressed.
		/// </summary>
		public static DialogResult Show(Form owner, string text, string heading, MessageBoxButtons buttons, MessageBoxIcon icon, float grow, XmlElement lang)
		{
			using (FormMessageBox f = new FormMessageBox())
			{
				LangManager.PullControl(lang, f);
				f.Text = heading;
				return f.Ask(owner, text, buttons, icon, grow);
			}
		}
	}
}
