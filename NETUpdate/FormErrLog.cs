/*
 * A fixed-size dialog that shows a given text in a read-only, scrolling, unwrapped box and closes
 * with OK or Enter.
 */
using System.Drawing;
using System.Windows.Forms;

namespace NETUpdate
{
	/// <summary>
	/// Lists the errors that the update script logged.
	/// </summary>
	public class FormErrLog : Form
	{
		protected Label LabelTitle;
		private TextBox TextLog;
		private Button ButtonOK;

		public FormErrLog(string errlog)
		{
			InitializeComponent();
			// Set only after InitializeComponent, which creates the box.
			TextLog.Text = errlog;
		}

		private void InitializeComponent()
		{
			this.LabelTitle = new Label();
			this.TextLog = new TextBox();
			this.ButtonOK = new Button();
			this.SuspendLayout();
			this.LabelTitle.Location = new Point(8, 8);
			this.LabelTitle.Size = new Size(400, 20);
			this.LabelTitle.Text = "The update finished with errors:";
			this.TextLog.Location = new Point(8, 32);
			this.TextLog.Size = new Size(400, 160);
			this.TextLog.Multiline = true;
			this.TextLog.ReadOnly = true;
			this.TextLog.ScrollBars = ScrollBars.Both;
			this.TextLog.WordWrap = false;
			this.ButtonOK.Location = new Point(333, 200);
			this.ButtonOK.Size = new Size(75, 24);
			this.ButtonOK.Text = "OK";
			this.ButtonOK.DialogResult = DialogResult.OK;
			this.AcceptButton = this.ButtonOK;
			this.ClientSize = new Size(416, 232);
			this.Controls.Add(this.LabelTitle);
			this.Controls.Add(this.TextLog);
			this.Controls.Add(this.ButtonOK);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Internet Update - Error Log";
			this.ResumeLayout(false);
		}
	}
}
