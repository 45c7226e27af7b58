using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	/// <summary>
	/// Shows notes for a look in a FormPeekNotes beside the place they belong to.
	/// </summary>
	public class PopupPeekNotes
	{
		/// <summary>
		/// Shows notes, grown by grow, under the screen rectangle at, over owner; lang is the
		/// language element that holds FormPeekNotes's texts. Gives OK when the notes were clicked.
		/// </summary>
		public DialogResult Peek(Form owner, XmlElement lang, float grow, string notes, Rectangle at)
		{
			using (FormPeekNotes f = new FormPeekNotes())
			{
				LangManager.PullControl(lang, f);
				f.Place(notes, grow, at);
				return f.ShowDialog(owner);
			}
		}
	}
}
