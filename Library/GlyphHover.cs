using System;
using System.Drawing;
using System.Windows.Forms;

namespace Library
{
	/// <summary>
	/// Makes a glyph label look like a button under the mouse: a hand cursor, and a lighter ground
	/// while the mouse is over it.
	/// </summary>
	public class GlyphHover
	{
		public void Hook(Label label)
		{
			label.Cursor = Cursors.Hand;
			label.MouseEnter += MouseOn;
			label.MouseLeave += MouseOff;
		}

		protected virtual void MouseOn(object sender, EventArgs e)
		{
			((Label)sender).BackColor = SystemColors.ControlLightLight;
		}

		protected virtual void MouseOff(object sender, EventArgs e)
		{
			((Label)sender).ResetBackColor();
		}
	}
}
