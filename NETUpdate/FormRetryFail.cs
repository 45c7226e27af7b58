/*
 * A fixed-size dialog that asks whether to try the update server again; it returns Retry or Abort,
 * with Enter choosing Retry and Escape choosing Abort.
 */
using System.Drawing;
using System.Windows.Forms;

namespace NETUpdate
{
	/// <summary>
	/// Asks whether to try the update server again (Retry) or give up (Abort).
	/// </summary>
	public class FormRetryFail : Form
	{
		private Label LabelText;
		private Button ButtonRetry;
		private Button ButtonAbort;

		public FormRetryFail()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.LabelText = new Label();
			this.ButtonRetry = new Button();
			this.ButtonAbort = new Button();
			this.SuspendLayout();
			this.LabelText.Location = new Point(8, 8);
			this.LabelText.Size = new Size(320, 40);
			this.LabelText.Text = "The update server could not be reached.\r\nTry again?";
			this.ButtonRetry.Location = new Point(172, 56);
			this.ButtonRetry.Size = new Size(75, 24);
			this.ButtonRetry.Text = "&Retry";
			this.ButtonRetry.DialogResult = DialogResult.Retry;
			this.ButtonAbort.Location = new Point(253, 56);
			this.ButtonAbort.Size = new Size(75, 24);
			this.ButtonAbort.Text = "&Abort";
			this.ButtonAbort.DialogResult = DialogResult.Abort;
			this.AcceptButton = this.ButtonRetry;
			this.CancelButton = this.ButtonAbort;
			this.ClientSize = new Size(336, 88);
			this.Controls.Add(this.LabelText);
			this.Controls.Add(this.ButtonRetry);
			this.Controls.Add(this.ButtonAbort);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Internet Update";
			this.ResumeLayout(false);
		}
	}
}
