/*
 * Edits one credit limit in a dialog. The working constructor fills the boxes from a new item
 * dated today, and TheItem moves an item into the boxes and back out. DateEffectiveMin and
 * DateEffectiveMax each store their bound and pull a date already typed into range, so they work
 * whether they are set before or after TheItem. The notes are held in the_notes rather than in a
 * box; they are changed through FormEditNotes, either directly or from the glyph's peek. Layout is
 * loaded from the init file named by IName on Load, and saved when a close goes through.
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
	/// Dialog that edits one CreditLimitItem of FormCreditLimitList: the date it takes effect,
	/// the amount, who signed it and its notes. OK is refused for a date outside
	/// DateEffectiveMin to DateEffectiveMax or a negative amount.
	/// </summary>
	public class FormCreditLimitItem : Form
	{
		private CtrlStringTable TableMess;
		private CtrlLangDocument LangDocument;
		private Button PushOK;
		private Button PushCancel;
		private Button PushNotes;
		private Label PeekNotes;
		private TextBox TextDateEffective;
		private TextBox TextAmount;
		private TextBox TextSignature;

		private string IName;
		public InitFile Init;
		private Sizer TheSizer;
		private float FontScale;
		private NumberFormatInfo FormInfo;
		private GlyphHover hover;
		private DateTime date_min;
		private DateTime date_max;
		private string the_notes;

		/// <summary>
		/// Language Constructor
		/// </summary>
		public FormCreditLimitItem(XmlElement e)
		{
			InitializeComponent();
			// The same three form types are listed in both constructors: the message box, the
			// notes editor and the notes peek that this dialog opens.
			LangDocument.Add(typeof(FormMessageBox), typeof(FormEditNotes), typeof(FormPeekNotes));
			LangManager.PushControl(e, this);
		}

		public FormCreditLimitItem(float font_scale, NumberFormatInfo form_info)
		{
			InitializeComponent();
			LangDocument.Add(typeof(FormMessageBox), typeof(FormEditNotes), typeof(FormPeekNotes));
			IName = "FormCreditLimitItem.Init";
			Init = new InitFile();
			TheSizer = new Sizer(this);
			FontScale = font_scale;
			FormInfo = form_info;
			// Until a caller sets the bounds, the whole DateTime range is allowed, so a date that
			// parses is never refused for its range alone.
			date_min = DateTime.MinValue;
			date_max = DateTime.MaxValue;
			PeekNotes.Image = GlyphDraw.Notes(font_scale, 12, 20);
			hover = new GlyphHover();
			hover.Hook(PeekNotes);
			// Going through the TheItem setter fills the date, the amount, the signature and the
			// notes glyph from one item.
			CreditLimitItem item = new CreditLimitItem();
			item.DateEffective = DateTime.Today;
			TheItem = item;
		}

		private void InitializeComponent()
		{
			TableMess = new CtrlStringTable();
			TableMess.Name = "TableMess";
			TableMess.Table = new StringTable(
				"<StringTable>" +
				"<ErrHeading Text=\"Error\" />" +
				"<ErrDate Text=\"Enter the date the limit takes effect\" />" +
				"<ErrDateMin Text=\"The date may not be before {0}\" />" +
				"<ErrDateMax Text=\"The date may not be after {0}\" />" +
				"<ErrAmount Text=\"The amount may not be negative\" />" +
				"</StringTable>");
			TableMess.Visible = false;
			LangDocument = new CtrlLangDocument();
			LangDocument.Name = "LangDocument";
			LangDocument.Visible = false;
			AddLabel("LabelDateEffective", "Date Effective", 8);
			TextDateEffective = AddText("TextDateEffective", 8, 100);
			AddLabel("LabelAmount", "Amount", 112);
			TextAmount = AddText("TextAmount", 112, 100);
			TextAmount.TextAlign = HorizontalAlignment.Right;
			TextAmount.Leave += new EventHandler(TextAmount_Leave);
			AddLabel("LabelSignature", "Signature", 216);
			TextSignature = AddText("TextSignature", 216, 140);
			TextSignature.ReadOnly = true;
			TextSignature.TabStop = false;
			PushNotes = new Button();
			PushNotes.Name = "PushNotes";
			PushNotes.Text = "Notes";
			PushNotes.SetBounds(360, 22, 73, 23);
			PushNotes.Click += new EventHandler(PushNotes_Click);
			PeekNotes = new Label();
			PeekNotes.Name = "PeekNotes";
			PeekNotes.SetBounds(436, 22, 16, 24);
			PeekNotes.Click += new EventHandler(PeekNotes_Click);
			PushOK = new Button();
			PushOK.Name = "PushOK";
			PushOK.Text = "OK";
			PushOK.DialogResult = DialogResult.OK;
			PushOK.SetBounds(300, 56, 73, 23);
			PushCancel = new Button();
			PushCancel.Name = "PushCancel";
			PushCancel.Text = "Cancel";
			PushCancel.DialogResult = DialogResult.Cancel;
			PushCancel.SetBounds(378, 56, 73, 23);
			Controls.AddRange(new Control[] { PushNotes, PeekNotes, PushOK, PushCancel, TableMess, LangDocument });
			AcceptButton = PushOK;
			CancelButton = PushCancel;
			AutoScaleMode = AutoScaleMode.None;
			ClientSize = new Size(460, 88);
			ControlBox = false;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "FormCreditLimitItem";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			Text = "Credit Limit";
			Load += new EventHandler(FormCreditLimitItem_Load);
			FormClosing += new FormClosingEventHandler(FormCreditLimitItem_FormClosing);
		}

		private void AddLabel(string name, string text, int x)
		{
			Label l = new Label();
			l.Name = name;
			l.Text = text;
			l.SetBounds(x, 8, 100, 16);
			Controls.Add(l);
		}

		private TextBox AddText(string name, int x, int w)
		{
			TextBox t = new TextBox();
			t.Name = name;
			t.SetBounds(x, 24, w, 20);
			Controls.Add(t);
			return t;
		}

		/// <summary>
		/// The earliest date the limit may take effect; a date before it moves up to it.
		/// </summary>
		public DateTime DateEffectiveMin
		{
			set
			{
				// Taking only the date part makes the bound compare on whole days, so a bound
				// carrying a time of day still lets that day itself through.
				date_min = value.Date;
				DateTime d;
				// Only a date that parses is moved. A blank or unreadable date is left as it is
				// for the closing check to report.
				if (TryDate(out d) && d < date_min) SetDate(date_min);
			}
		}

		/// <summary>
		/// The latest date the limit may take effect; a date after it moves down to it.
		/// </summary>
		public DateTime DateEffectiveMax
		{
			set
			{
				date_max = value.Date;
				DateTime d;
				if (TryDate(out d) && d > date_max) SetDate(date_max);
			}
		}

		/// <summary>
		/// Who signs the limit.
		/// </summary>
		public string TheSignature
		{
			set { TextSignature.Text = value; }
		}

		public CreditLimitItem TheItem
		{
			get
			{
				CreditLimitItem item = new CreditLimitItem();
				DateTime d;
				// A date that does not parse leaves DateEffective as the new item has it. OK is
				// refused in that case, so such an item comes out only after Cancel.
				if (TryDate(out d)) item.DateEffective = d;
				// Amount text that is not a number reads as 0.
				item.Amount = TextForm.GetDecimal(TextAmount.Text, FormInfo);
				item.Signature = TextSignature.Text;
				item.Notes = TheNotes;
				return item;
			}
			set
			{
				SetDate(value.DateEffective);
				TextAmount.Text = TextForm.SetDollar(value.Amount, 2, FormInfo);
				TextSignature.Text = value.Signature;
				TheNotes = value.Notes;
			}
		}

		private string TheNotes
		{
			get { return the_notes; }
			set
			{
				the_notes = value;
				// The notes glyph shows only when there are notes.
				PeekNotes.Visible = the_notes.Length > 0;
			}
		}

		private void SetDate(DateTime d)
		{
			// This uses the current culture's short date, the same culture TryDate parses with, so
			// the text it writes reads back as the same day.
			TextDateEffective.Text = d.ToString("d");
		}

		private bool TryDate(out DateTime d)
		{
			return DateTime.TryParse(TextDateEffective.Text, CultureInfo.CurrentCulture, DateTimeStyles.None, out d);
		}

		private void FormCreditLimitItem_Load(object sender, EventArgs e)
		{
			TheSizer.Update(FontScale);
			TheSizer.FormSize(FontScale);
			Init.FileLoad(IName);
			Init.FormLoad(this);
		}

		private void FormCreditLimitItem_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				// The checks run in this order and stop at the first fault. Only the amount fault
				// sends the focus to the amount box; every date fault sends it to the date box.
				DateTime d;
				string err = null;
				Control at = TextDateEffective;
				if (!TryDate(out d))
					err = TableMess.Table["ErrDate"];
				else if (d.Date < date_min)
					err = String.Format(TableMess.Table["ErrDateMin"], date_min.ToString("d"));
				else if (d.Date > date_max)
					err = String.Format(TableMess.Table["ErrDateMax"], date_max.ToString("d"));
				else if (TextForm.GetDecimal(TextAmount.Text, FormInfo) < 0M)
				{
					err = TableMess.Table["ErrAmount"];
					at = TextAmount;
				}
				if (err != null)
				{
					MyMessageBox.Show(this, err, TableMess.Table["ErrHeading"], MessageBoxButtons.OK, MessageBoxIcon.Exclamation, FontScale, LangDocument.Document.DocumentElement);
					at.Focus();
					// Cancelling the close keeps the dialog open with what was typed, so it can be
					// corrected.
					e.Cancel = true;
				}
			}
			// Layout is saved when the dialog actually closes, by OK or by Cancel, but not when a
			// check held it open.
			if (!e.Cancel)
			{
				Init.FormSave(this);
				Init.FileSave(IName);
			}
		}

		private void TextAmount_Leave(object sender, EventArgs e)
		{
			// Writes the amount back as money with two decimals in FormInfo. In a US format,
			// typing 1500 becomes $1,500.00, and text that is not a number becomes the money form
			// of 0.
			TextAmount.Text = TextForm.SetDollar(TextForm.GetDecimal(TextAmount.Text, FormInfo), 2, FormInfo);
		}

		private void PushNotes_Click(object sender, EventArgs e)
		{
			FormEditNotes f = new FormEditNotes(FontScale);
			LangManager.PullControl(LangDocument.Document.DocumentElement, f);
			f.Init.Parent = Init;
			f.TheNotes = TheNotes;
			// Only OK from the editor takes the edited notes; Cancel keeps the old ones.
			if (f.ShowDialog(this) == DialogResult.OK)
			{
				TheNotes = f.TheNotes;
			}
		}

		private void PeekNotes_Click(object sender, EventArgs e)
		{
			PopupPeekNotes f = new PopupPeekNotes();
			// OK from the peek opens the notes editor.
			if (f.Peek(this, LangDocument.Document.DocumentElement, FontScale, TheNotes, PeekNotes.RectangleToScreen(PeekNotes.ClientRectangle)) == DialogResult.OK)
			{
				PushNotes.PerformClick();
			}
		}
	}
}
