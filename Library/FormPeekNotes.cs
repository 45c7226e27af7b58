using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	/// <summary>
	/// A small window without a frame that shows notes under the heading LabelHeading. A click on it
	/// closes it with OK; Escape, or going to another window, closes it with Cancel.
	/// </summary>
	public class FormPeekNotes : Form
	{
		private Label LabelHeading;
		private Label LabelNotes;

		public FormPeekNotes()
		{
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			BackColor = SystemColors.Info;
			ForeColor = SystemColors.InfoText;
			Text = "Notes";
			LabelHeading = new Label();
			LabelHeading.Name = "LabelHeading";
			LabelHeading.Text = "Notes";
			LabelNotes = new Label();
			LabelNotes.UseMnemonic = false;
			Controls.Add(LabelHeading);
			Controls.Add(LabelNotes);
			Click += PeekClick;
			LabelHeading.Click += PeekClick;
			LabelNotes.Click += PeekClick;
			Deactivate += PeekDeactivate;
		}

		public FormPeekNotes(XmlElement e) : this()
		{
			LangManager.PushControl(e, this);
		}

		/// <summary>
		/// Lays out notes, grown by grow, under the screen rectangle at (above it when the screen
		/// has no room below).
		/// </summary>
		public void Place(string notes, float grow, Rectangle at)
		{
			Font = Sizer.Grow(Font, grow);
			LabelHeading.Font = new Font(Font, FontStyle.Bold);
			LabelNotes.Text = notes;
			int m = (int)(6 * grow);
			Size h = TextRenderer.MeasureText(LabelHeading.Text, LabelHeading.Font);
			Size t = TextRenderer.MeasureText(notes, Font, new Size((int)(300 * grow), 0), TextFormatFlags.WordBreak);
			LabelHeading.SetBounds(m, m, h.Width, h.Height);
			LabelNotes.SetBounds(m, m + h.Height + m / 2, t.Width + 1, t.Height);
			ClientSize = new Size(Math.Max(h.Width, t.Width + 1) + 2 * m, LabelNotes.Bottom + m);
			Rectangle screen = Screen.FromRectangle(at).WorkingArea;
			Location = new Point(at.Left, at.Bottom + Height <= screen.Bottom ? at.Bottom : at.Top - Height);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			e.Graphics.DrawRectangle(SystemPens.WindowFrame, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData == Keys.Escape)
			{
				DialogResult = DialogResult.Cancel;
				return true;
			}
			return base.ProcessDialogKey(keyData);
		}

		private void PeekClick(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		private void PeekDeactivate(object sender, EventArgs e)
		{
			if (DialogResult == DialogResult.None) DialogResult = DialogResult.Cancel;
		}
	}
}
