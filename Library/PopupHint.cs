using System.Drawing;
using System.Windows.Forms;

namespace Library
{
	/// <summary>
	/// A hint in a small window without a frame, shown under a control without taking the focus.
	/// </summary>
	public class PopupHint : Form
	{
		private Label LabelHint;

		public PopupHint()
		{
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			TopMost = true;
			BackColor = SystemColors.Info;
			ForeColor = SystemColors.InfoText;
			LabelHint = new Label();
			LabelHint.UseMnemonic = false;
			Controls.Add(LabelHint);
		}

		protected override bool ShowWithoutActivation
		{
			get { return true; }
		}

		/// <summary>
		/// Shows hint, its font grown by grow, under at.
		/// </summary>
		public void DisplayOn(Control at, string hint, float grow)
		{
			LabelHint.Font = new Font(DefaultFont.FontFamily, DefaultFont.Size * grow);
			LabelHint.Text = hint;
			Size t = TextRenderer.MeasureText(hint, LabelHint.Font);
			LabelHint.SetBounds(3, 2, t.Width, t.Height);
			ClientSize = new Size(t.Width + 6, t.Height + 4);
			Rectangle r = at.RectangleToScreen(at.ClientRectangle);
			Location = new Point(r.Left, r.Bottom + 2);
			Show();
		}

		public void DisplayOff()
		{
			Hide();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			e.Graphics.DrawRectangle(SystemPens.WindowFrame, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
		}
	}
}
