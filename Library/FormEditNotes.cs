/*
 * Edits notes in a resizable dialog. TheNotes reads and sets the text box directly. Load scales
 * the form for FontScale and sets its minimum before applying the settings saved under IName, and
 * any close that is not cancelled saves them again.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	/// <summary>
	/// The dialog that edits notes: a text box of many lines, OK and Cancel. It keeps its place and
	/// size in Init.
	/// </summary>
	public class FormEditNotes : Form
	{
		private TextBox TextNotes;
		private Panel PanelPush;
		private Button PushOK;
		private Button PushCancel;
		private string IName;
		public InitFile Init;
		private Sizer TheSizer;
		private float FontScale;

		private void InitializeComponent()
		{
			this.TextNotes = new TextBox();
			this.PanelPush = new Panel();
			this.PushOK = new Button();
			this.PushCancel = new Button();
			this.PanelPush.SuspendLayout();
			this.SuspendLayout();
			this.TextNotes.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.TextNotes.AcceptsReturn = true;
			this.TextNotes.Multiline = true;
			this.TextNotes.ScrollBars = ScrollBars.Vertical;
			this.TextNotes.Location = new System.Drawing.Point(4, 4);
			this.TextNotes.Name = "TextNotes";
			this.TextNotes.Size = new System.Drawing.Size(376, 160);
			this.TextNotes.TabIndex = 0;
			this.PanelPush.Anchor = AnchorStyles.Bottom;
			this.PanelPush.Controls.Add(this.PushOK);
			this.PanelPush.Controls.Add(this.PushCancel);
			this.PanelPush.Location = new System.Drawing.Point(114, 170);
			this.PanelPush.Name = "PanelPush";
			this.PanelPush.Size = new System.Drawing.Size(156, 24);
			this.PanelPush.TabIndex = 1;
			this.PushOK.DialogResult = DialogResult.OK;
			this.PushOK.Location = new System.Drawing.Point(0, 0);
			this.PushOK.Name = "PushOK";
			this.PushOK.Size = new System.Drawing.Size(75, 23);
			this.PushOK.TabIndex = 0;
			this.PushOK.Text = "OK";
			this.PushCancel.DialogResult = DialogResult.Cancel;
			this.PushCancel.Location = new System.Drawing.Point(80, 0);
			this.PushCancel.Name = "PushCancel";
			this.PushCancel.Size = new System.Drawing.Size(75, 23);
			this.PushCancel.TabIndex = 1;
			this.PushCancel.Text = "Cancel";
			this.AcceptButton = this.PushOK;
			this.AutoScaleMode = AutoScaleMode.None;
			this.CancelButton = this.PushCancel;
			this.ClientSize = new System.Drawing.Size(384, 198);
			this.ControlBox = false;
			this.Controls.Add(this.TextNotes);
			this.Controls.Add(this.PanelPush);
			this.MinimumSize = new System.Drawing.Size(240, 140);
			this.Name = "FormEditNotes";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "Notes";
			this.Load += this.FormEditNotes_Load;
			this.FormClosing += this.FormEditNotes_FormClosing;
			this.PanelPush.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Only the controls are built and passed to LangManager; Init and the sizer stay unset.
		/// </summary>
		public FormEditNotes(XmlElement e)
		{
			InitializeComponent();
			LangManager.PushControl(e, this);
		}

		public FormEditNotes(float font_scale)
		{
			InitializeComponent();
			IName = "FormEditNotes.Init";
			Init = new InitFile();
			TheSizer = new Sizer(this);
			FontScale = font_scale;
		}

		public string TheNotes
		{
			get { return TextNotes.Text; }
			set { TextNotes.Text = value; }
		}

		private void FormEditNotes_Load(object sender, EventArgs e)
		{
			TheSizer.Update(FontScale);
			TheSizer.FormMin(FontScale);
			Init.FileLoad(IName);
			Init.FormLoad(this);
		}

		private void FormEditNotes_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (!e.Cancel)
			{
				Init.FormSave(this);
				Init.FileSave(IName);
			}
		}
	}
}
