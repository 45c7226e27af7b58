using System;
using System.Windows.Forms;

namespace Library
{
	/// <summary>
	/// A glyph label that, besides looking like a button under the mouse (GlyphHover), shows its
	/// Hint in a Popup beneath it while the mouse is over it, its font grown by Scale.
	/// </summary>
	public class GlyphHint : GlyphHover
	{
		public string Hint = String.Empty;
		public float Scale = 1;
		public PopupHint Popup = new PopupHint();

		protected override void MouseOn(object sender, EventArgs e)
		{
			base.MouseOn(sender, e);
			if (Hint.Length > 0) Popup.DisplayOn((Control)sender, Hint, Scale);
		}

		protected override void MouseOff(object sender, EventArgs e)
		{
			base.MouseOff(sender, e);
			Popup.DisplayOff();
		}
	}
}
