using System.Drawing;
using System.Windows;
using Form = System.Windows.Forms.Form;
using FormStartPosition = System.Windows.Forms.FormStartPosition;

namespace Library
{
	/// <summary>
	/// Bridges WPF windows to Windows Forms.
	/// </summary>
	public class UIThunk
	{
		/// <summary>
		/// A form, not shown, with a WPF window's title and bounds, to stand as the owner of the
		/// forms that the window opens; null for no window.
		/// </summary>
		public static Form WindowToForm(Window w)
		{
			if (w == null) return null;
			Form f = new Form();
			f.StartPosition = FormStartPosition.Manual;
			f.Bounds = new Rectangle((int)w.Left, (int)w.Top, (int)w.ActualWidth, (int)w.ActualHeight);
			f.Text = w.Title;
			return f;
		}
	}
}
