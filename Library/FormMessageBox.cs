/*
 * Builds a message box whose buttons all exist from the start, hidden, each named "Push" plus its
 * DialogResult. Ask picks the set for the requested MessageBoxButtons and measures the text. It
 * then sizes and places the icon, the label and the visible buttons with margins grown by grow,
 * centres the box and shows it modally.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	/// <summary>
	/// The message box MyMessageBox shows: an icon, the message, and a row of buttons (PushOK,
	/// PushCancel, PushAbort, PushRetry, PushIgnore, PushYes, PushNo, each closing it with its own
	/// DialogResult; their texts go through LangManager).
	/// </summary>
	public class FormMessageBox : Form
	{
		/// <summary>
		/// Indexed by the value of MessageBoxButtons, so the rows follow that enum's order: OK,
		/// OKCancel, AbortRetryIgnore, YesNoCancel, YesNo, RetryCancel.
		/// </summary>
		private static DialogResult[][] sets =
		{
			new DialogResult[] { DialogResult.OK },
			new DialogResult[] { DialogResult.OK, DialogResult.Cancel },
			new DialogResult[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore },
			new DialogResult[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel },
			new DialogResult[] { DialogResult.Yes, DialogResult.No },
			new DialogResult[] { DialogResult.Retry, DialogResult.Cancel }
		};

		private PictureBox PictureIcon;
		private Label LabelText;

		public FormMessageBox()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ControlBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			PictureIcon = new PictureBox();
			PictureIcon.SizeMode = PictureBoxSizeMode.StretchImage;
			LabelText = new Label();
			LabelText.UseMnemonic = false;
			Controls.Add(PictureIcon);
			Controls.Add(LabelText);
			foreach (DialogResult d in new DialogResult[] { DialogResult.OK, DialogResult.Cancel, DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore, DialogResult.Yes, DialogResult.No })
			{
				Button b = new Button();
				// The name is how Ask finds the button again, for example "PushYes".
				b.Name = "Push" + d;
				b.Text = d.ToString();
				b.DialogResult = d;
				b.Visible = false;
				Controls.Add(b);
			}
		}

		public FormMessageBox(XmlElement e) : this()
		{
			LangManager.PushControl(e, this);
		}

		/// <summary>
		/// Lays the box out for text, buttons and icon, grown by grow, centres it on owner and shows
		/// it; gives the button pressed.
		/// </summary>
		public DialogResult Ask(Form owner, string text, MessageBoxButtons buttons, MessageBoxIcon icon, float grow)
		{
			Font = Sizer.Grow(Font, grow);
			// The margin grows with the text: grow 1.5 gives 18 pixels.
			int m = (int)(12 * grow);
			int x = m;
			Icon show = null;
			switch (icon)
			{
				case MessageBoxIcon.Hand: show = SystemIcons.Hand; break;
				case MessageBoxIcon.Question: show = SystemIcons.Question; break;
				case MessageBoxIcon.Exclamation: show = SystemIcons.Exclamation; break;
				case MessageBoxIcon.Asterisk: show = SystemIcons.Asterisk; break;
			}
			// Any icon value other than these four leaves s at 0, and the text then starts at the
			// left margin.
			int s = show == null ? 0 : (int)(32 * grow);
			if (show != null)
			{
				PictureIcon.Image = show.ToBitmap();
				PictureIcon.SetBounds(m, m, s, s);
				x += s + m;
			}
			PictureIcon.Visible = show != null;
			LabelText.Text = text;
			// The text wraps at 400 pixels times grow.
			Size t = TextRenderer.MeasureText(text, Font, new Size((int)(400 * grow), 0), TextFormatFlags.WordBreak);
			LabelText.SetBounds(x, m, t.Width + 1, t.Height);
			DialogResult[] set = sets[(int)buttons];
			int bw = (int)(75 * grow);
			int bh = (int)(23 * grow);
			// Buttons are spaced half a margin apart: three at grow 1 take 3 × (75 + 6) − 6 = 237
			// pixels.
			int row = set.Length * (bw + m / 2) - m / 2;
			// The box is as wide as the wider of icon plus text or the button row, each with its
			// margins.
			int w = Math.Max(x + t.Width + m, row + 2 * m);
			int y = m + Math.Max(s, t.Height) + m;
			ClientSize = new Size(w, y + bh + m);
			for (int i = 0; i < set.Length; i++)
			{
				Button b = (Button)Controls["Push" + set[i]];
				b.SetBounds((w - row) / 2 + i * (bw + m / 2), y, bw, bh);
				b.Visible = true;
			}
			// Enter presses the first button and Escape the last: for YesNo, these are Yes and No.
			AcceptButton = (Button)Controls["Push" + set[0]];
			CancelButton = (Button)Controls["Push" + set[set.Length - 1]];
			Rectangle over = owner != null ? owner.Bounds : Screen.PrimaryScreen.WorkingArea;
			Location = new Point(over.X + (over.Width - Width) / 2, over.Y + (over.Height - Height) / 2);
			return ShowDialog(owner);
		}
	}
}
