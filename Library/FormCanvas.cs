using System.Drawing;
using System.Windows.Forms;

namespace Library
{
	/// <summary>
	/// The window shown while a canvas prints: which document goes to which printer.
	/// </summary>
	public class FormCanvas : Form
	{
		public FormCanvas(string document, string printer)
		{
			Text = "Print";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ControlBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			ClientSize = new Size(320, 100);
			AddLabel("LabelPrinting", "Printing", 12);
			AddLabel("LabelDocument", document, 32);
			AddLabel("LabelOn", "on", 52);
			AddLabel("LabelPrinter", printer, 72);
		}

		private void AddLabel(string name, string text, int y)
		{
			Label l = new Label();
			l.Name = name;
			l.Text = text;
			l.AutoEllipsis = true;
			l.SetBounds(12, y, 296, 18);
			Controls.Add(l);
		}

		/// <summary>
		/// Shows the window centred over owner, or over the screen without one, and paints it.
		/// </summary>
		public void Start(Form owner)
		{
			Rectangle over = owner != null ? owner.Bounds : Screen.PrimaryScreen.WorkingArea;
			Location = new Point(over.X + (over.Width - Width) / 2, over.Y + (over.Height - Height) / 2);
			Show(owner);
			Update();
		}

		public void Stop()
		{
			Hide();
		}
	}
}
