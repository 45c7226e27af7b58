/*
 * Edits one ledger entry in a dialog. The caller reads and writes the four account boxes directly,
 * while the amount goes through TheAmount as money in FormInfo. Setting ReadOnly makes the dialog
 * only show the entry. On OK, a blank account number is refused and the focus goes back to it.
 * Layout is saved to the init file whenever a close goes through.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using Library;

namespace MelmeVex
{
	/// <summary>
	/// Dialog that edits one LedgerItem of FormLedgerList: account number and name, sub-account
	/// number and name, and the amount. OK needs an account number; read only, the item can only
	/// be looked at.
	/// </summary>
	public class FormLedgerItem : Form
	{
		private CtrlStringTable TableMess;
		private CtrlLangDocument LangDocument;
		private Button PushOK;
		private Button PushCancel;
		/// <summary>
		/// These boxes are public because the caller fills and reads them directly; no property
		/// stands between the caller and the text.
		/// </summary>
		public TextBox TextMyNumber;
		public TextBox TextMyName;
		public TextBox TextSubNumber;
		public TextBox TextSubName;
		private TextBox TextAmount;

		private string IName;
		public InitFile Init;
		private Sizer TheSizer;
		private float FontScale;
		private NumberFormatInfo FormInfo;

		/// <summary>
		/// Language Constructor
		/// </summary>
		public FormLedgerItem(XmlElement e)
		{
			InitializeComponent();
			LangDocument.Add(new Type[] { typeof(FormMessageBox) });
			LangManager.PushControl(e, this);
		}

		public FormLedgerItem(float font_scale, NumberFormatInfo form_info)
		{
			InitializeComponent();
			LangDocument.Add(new Type[] { typeof(FormMessageBox) });
			IName = "FormLedgerItem.Init";
			Init = new InitFile();
			TheSizer = new Sizer(this);
			FontScale = font_scale;
			FormInfo = form_info;
			// Starts the amount box at 0, already in money form, rather than empty.
			TheAmount = 0M;
		}

		private void InitializeComponent()
		{
			TableMess = new CtrlStringTable();
			TableMess.Name = "TableMess";
			TableMess.Table = new StringTable(
				"<StringTable>" +
				"<ErrHeading Text=\"Error\" />" +
				"<ErrNumber Text=\"Enter the account number\" />" +
				"</StringTable>");
			TableMess.Visible = false;
			LangDocument = new CtrlLangDocument();
			LangDocument.Name = "LangDocument";
			LangDocument.Visible = false;
			AddLabel("LabelAccount", "Account", 8, 8);
			TextMyNumber = AddText("TextMyNumber", 8, 24, 100);
			TextMyName = AddText("TextMyName", 112, 24, 220);
			AddLabel("LabelSubAccount", "Sub-Account", 8, 52);
			TextSubNumber = AddText("TextSubNumber", 8, 68, 100);
			TextSubName = AddText("TextSubName", 112, 68, 220);
			AddLabel("LabelAmount", "Amount", 8, 96);
			TextAmount = AddText("TextAmount", 8, 112, 100);
			TextAmount.TextAlign = HorizontalAlignment.Right;
			TextAmount.Leave += new EventHandler(TextAmount_Leave);
			PushOK = new Button();
			PushOK.Name = "PushOK";
			PushOK.Text = "OK";
			PushOK.DialogResult = DialogResult.OK;
			PushOK.SetBounds(180, 144, 73, 23);
			PushCancel = new Button();
			PushCancel.Name = "PushCancel";
			PushCancel.Text = "Cancel";
			PushCancel.DialogResult = DialogResult.Cancel;
			PushCancel.SetBounds(258, 144, 73, 23);
			Controls.AddRange(new Control[] { PushOK, PushCancel, TableMess, LangDocument });
			AcceptButton = PushOK;
			CancelButton = PushCancel;
			AutoScaleMode = AutoScaleMode.None;
			ClientSize = new Size(340, 176);
			ControlBox = false;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "FormLedgerItem";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			Text = "Ledger Entry";
			Load += new EventHandler(FormLedgerItem_Load);
			FormClosing += new FormClosingEventHandler(FormLedgerItem_FormClosing);
		}

		private void AddLabel(string name, string text, int x, int y)
		{
			Label l = new Label();
			l.Name = name;
			l.Text = text;
			l.SetBounds(x, y, 200, 16);
			Controls.Add(l);
		}

		private TextBox AddText(string name, int x, int y, int w)
		{
			TextBox t = new TextBox();
			t.Name = name;
			t.SetBounds(x, y, w, 20);
			Controls.Add(t);
			return t;
		}

		public decimal TheAmount
		{
			get { return TextForm.GetDecimal(TextAmount.Text, FormInfo); }
			set { TextAmount.Text = TextForm.SetDollar(value, 2, FormInfo); }
		}

		/// <summary>
		/// Read only, the texts cannot be changed and only Cancel closes the dialog.
		/// </summary>
		public bool ReadOnly
		{
			set
			{
				// The amount box is made read only with the four account boxes; Cancel stays
				// enabled, so the dialog can still be closed.
				foreach (TextBox t in new TextBox[] { TextMyNumber, TextMyName, TextSubNumber, TextSubName, TextAmount })
				{
					t.ReadOnly = value;
				}
				PushOK.Enabled = !value;
			}
		}

		private void FormLedgerItem_Load(object sender, EventArgs e)
		{
			TheSizer.Update(FontScale);
			TheSizer.FormSize(FontScale);
			Init.FileLoad(IName);
			Init.FormLoad(this);
		}

		private void FormLedgerItem_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Trimming means a number made only of spaces counts as missing. The text itself is
			// kept as it was typed.
			if (DialogResult == DialogResult.OK && TextMyNumber.Text.Trim().Length == 0)
			{
				MyMessageBox.Show(this, TableMess.Table["ErrNumber"], TableMess.Table["ErrHeading"], MessageBoxButtons.OK, MessageBoxIcon.Exclamation, FontScale, LangDocument.Document.DocumentElement);
				TextMyNumber.Focus();
				e.Cancel = true;
			}
			// Layout is saved only when the close is not cancelled, so a refused OK saves nothing.
			if (!e.Cancel)
			{
				Init.FormSave(this);
				Init.FileSave(IName);
			}
		}

		private void TextAmount_Leave(object sender, EventArgs e)
		{
			// Writes the amount back in the money format.
			TheAmount = TheAmount;
		}
	}
}
