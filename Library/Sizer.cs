using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Library
{
	/// <summary>
	/// Grows a form as it was designed by a factor (the font scale): its fonts, the places and sizes
	/// of its controls, its client size and its minimum size. Each call starts from the design
	/// kept when the Sizer was made, so a factor is never applied twice. The controls inside panels
	/// and group boxes grow with them; other controls lay out their own parts.
	/// </summary>
	public class Sizer
	{
		private Form form;
		private Size client;
		private Size minimum;
		private ArrayList controls = new ArrayList();
		private ArrayList bounds = new ArrayList();
		private ArrayList fonts = new ArrayList();

		public Sizer(Form form)
		{
			this.form = form;
			client = form.ClientSize;
			minimum = form.MinimumSize;
			fonts.Add(form.Font);
			Keep(form.Controls);
		}

		private void Keep(Control.ControlCollection list)
		{
			foreach (Control c in list)
			{
				controls.Add(c);
				bounds.Add(c.Bounds);
				fonts.Add(c.Font);
				if (c is Panel || c is GroupBox) Keep(c.Controls);
			}
		}

		/// <summary>
		/// Grows the fonts and the controls by grow, and the client size with them. The client size
		/// is set first, so controls anchored to the right or bottom keep their design distance.
		/// </summary>
		public void Update(float grow)
		{
			form.SuspendLayout();
			form.MinimumSize = Size.Empty;
			form.MaximumSize = Size.Empty;
			form.ClientSize = Grow(client, grow);
			form.Font = Grow((Font)fonts[0], grow);
			for (int i = 0; i < controls.Count; i++)
			{
				Control c = (Control)controls[i];
				Rectangle r = (Rectangle)bounds[i];
				c.Font = Grow((Font)fonts[i + 1], grow);
				c.Bounds = new Rectangle((int)(r.X * grow), (int)(r.Y * grow), (int)(r.Width * grow), (int)(r.Height * grow));
			}
			form.ResumeLayout();
		}

		/// <summary>
		/// Sizes a form the user may resize: its client size grown by grow, and its minimum size
		/// the design minimum grown by grow (the grown size itself when the design has none).
		/// </summary>
		public void FormMin(float grow)
		{
			form.ClientSize = Grow(client, grow);
			form.MinimumSize = minimum.IsEmpty ? form.Size : Grow(minimum, grow);
		}

		/// <summary>
		/// Sizes a form of one size: its client size grown by grow, which its minimum and maximum
		/// size then hold.
		/// </summary>
		public void FormSize(float grow)
		{
			form.ClientSize = Grow(client, grow);
			form.MinimumSize = form.Size;
			form.MaximumSize = form.Size;
		}

		private Size Grow(Size s, float grow)
		{
			return new FormSize(FormSizeMode.Min, grow, FormSizeMode.Min, grow).GetSize(s, Screen.FromControl(form).WorkingArea.Size);
		}

		internal static Font Grow(Font f, float grow)
		{
			return new Font(f.FontFamily, f.Size * grow, f.Style, f.Unit);
		}
	}
}
