using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using Library;

namespace MelmeVex
{
	/// <summary>
	/// Dialog that edits one RateEntry of FormRateAccount: the date it takes effect and a rate,
	/// in percent, for each band of the account, kept within the band's range. OK is refused
	/// for a date outside the range the dialog was opened with.
	/// </summary>
	public class FormRateEntry : Form
	{
		private CtrlStringTable TableMess;
		private CtrlLangDocument LangDocument;
		private Button PushOK;
		private Button PushCancel;
		private TextBox TextDate;
		private TextBox[] TextRate;

		private string IName;
		public InitFile Init;
		private Sizer TheSizer;
		private float GrowRate;
		private MenuAccount TheAccount;
		private DateTime date_min;
		private DateTime date_max;
		private bool is_dirty;
		private bool filling;

		/// <summary>
		/// Language Constructor
		/// </summary>
		public FormRateEntry(XmlElement e)
		{
			InitializeComponent(new MenuAccount());
			LangDocument.Add(new Type[] { typeof(FormMessageBox) });
			LangManager.PushControl(e, this);
		}

		/// <summary>
		/// The date may be from date_min to date_max, both included.
		/// </summary>
		public FormRateEntry(float grow_rate, MenuAccount the_account, DateTime date_min, DateTime date_max)
		{
			InitializeComponent(the_account);
			LangDocument.Add(new Type[] { typeof(FormMessageBox) });
			IName = "FormRateEntry.Init";
			Init = new InitFile();
			TheSizer = new Sizer(this);
			GrowRate = grow_rate;
			TheAccount = the_account;
			this.date_min = date_min.Date;
			this.date_max = date_max.Date;
			TheDate = this.date_min;
		}

		/// <summary>
		/// One row for the date, then one for each band of the account: its title, its rate and
		/// its range.
		/// </summary>
		private void InitializeComponent(MenuAccount account)
		{
			TableMess = new CtrlStringTable();
			TableMess.Name = "TableMess";
			TableMess.Table = new StringTable(
				"<StringTable>" +
				"<ErrHeading Text=\"Error\" />" +
				"<ErrDate Text=\"Enter the date the rates take effect\" />" +
				"<ErrDateMin Text=\"The date may not be before {0}\" />" +
				"<ErrDateMax Text=\"The date may not be after {0}\" />" +
				"<GridRate Text=\"Rate\" />" +
				"</StringTable>");
			TableMess.Visible = false;
			LangDocument = new CtrlLangDocument();
			LangDocument.Name = "LangDocument";
			LangDocument.Visible = false;
			AddLabel("LabelDate", "Date", 8, 8, 140);
			TextDate = AddText("TextDate", 8);
			TextRate = new TextBox[account.Count];
			for (int i = 0; i < account.Count; i++)
			{
				MenuBand mb = account[i];
				int y = 32 + 24 * i;
				AddLabel(null, mb.title.Length > 0 ? mb.title : TableMess.Table["GridRate"], 8, y, 140);
				TextRate[i] = AddText(null, y);
				TextRate[i].TextAlign = HorizontalAlignment.Right;
				TextRate[i].Leave += new EventHandler(TextRate_Leave);
				AddLabel(null, "% (" + mb.rmin.ToString("N2") + " - " + mb.rmax.ToString("N2") + ")", 228, y, 160);
			}
			int b = 40 + 24 * account.Count;
			PushOK = new Button();
			PushOK.Name = "PushOK";
			PushOK.Text = "OK";
			PushOK.DialogResult = DialogResult.OK;
			PushOK.SetBounds(236, b, 73, 23);
			PushCancel = new Button();
			PushCancel.Name = "PushCancel";
			PushCancel.Text = "Cancel";
			PushCancel.DialogResult = DialogResult.Cancel;
			PushCancel.SetBounds(314, b, 73, 23);
			Controls.AddRange(new Control[] { PushOK, PushCancel, TableMess, LangDocument });
			AcceptButton = PushOK;
			CancelButton = PushCancel;
			AutoScaleMode = AutoScaleMode.None;
			ClientSize = new Size(396, b + 32);
			ControlBox = false;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "FormRateEntry";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			Text = "Rates";
			Load += new EventHandler(FormRateEntry_Load);
			FormClosing += new FormClosingEventHandler(FormRateEntry_FormClosing);
		}

		private void AddLabel(string name, string text, int x, int y, int w)
		{
			Label l = new Label();
			if (name != null) l.Name = name;
			l.Text = text;
			l.SetBounds(x, y + 4, w, 16);
			Controls.Add(l);
		}

		private TextBox AddText(string name, int y)
		{
			TextBox t = new TextBox();
			if (name != null) t.Name = name;
			t.SetBounds(152, y, 72, 20);
			t.TextChanged += new EventHandler(Text_TextChanged);
			Controls.Add(t);
			return t;
		}

		/// <summary>
		/// True once the date or a rate has been changed here.
		/// </summary>
		public bool IsDirty
		{
			get { return is_dirty; }
		}

		public DateTime TheDate
		{
			get
			{
				DateTime d;
				return TryDate(out d) ? d : date_min;
			}
			set
			{
				filling = true;
				TextDate.Text = value.ToString("d");
				filling = false;
				is_dirty = false;
			}
		}

		/// <summary>
		/// The rates as a RateEntry document (RateEntry.rate), dated TheDate, with a band for
		/// each band of the account; a band the document lacks reads as 0 within its range.
		/// </summary>
		public string TheRate
		{
			get
			{
				RateEntry r = new RateEntry(TheDate);
				for (int i = 0; i < TheAccount.Count; i++)
				{
					MenuBand mb = TheAccount[i];
					r.Add(new RateBand(mb.tag, mb.title, GetRate(i)));
				}
				return r.rate;
			}
			set
			{
				RateEntry r = new RateEntry();
				if (value.Length > 0)
				{
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(value);
					r.MarkupIn(doc.DocumentElement);
				}
				filling = true;
				for (int i = 0; i < TheAccount.Count; i++)
				{
					MenuBand mb = TheAccount[i];
					SetRate(i, r.GetRate(0M, mb.tag));
				}
				filling = false;
				is_dirty = false;
			}
		}

		/// <summary>
		/// The rate of band i as typed, kept within the band's range.
		/// </summary>
		private decimal GetRate(int i)
		{
			return TheAccount[i].Validate(TextForm.GetDecimal(TextRate[i].Text, NumberFormatInfo.CurrentInfo));
		}

		private void SetRate(int i, decimal rate)
		{
			TextRate[i].Text = TheAccount[i].Validate(rate).ToString("N2", NumberFormatInfo.CurrentInfo);
		}

		private bool TryDate(out DateTime d)
		{
			return DateTime.TryParse(TextDate.Text, CultureInfo.CurrentCulture, DateTimeStyles.None, out d);
		}

		private void Text_TextChanged(object sender, EventArgs e)
		{
			if (!filling) is_dirty = true;
		}

		private void TextRate_Leave(object sender, EventArgs e)
		{
			int i = Array.IndexOf(TextRate, sender);
			SetRate(i, GetRate(i));
		}

		private void FormRateEntry_Load(object sender, EventArgs e)
		{
			TheSizer.Update(GrowRate);
			TheSizer.FormSize(GrowRate);
			Init.FileLoad(IName);
			Init.FormLoad(this);
		}

		private void FormRateEntry_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				DateTime d;
				string err = null;
				if (!TryDate(out d))
					err = TableMess.Table["ErrDate"];
				else if (d.Date < date_min)
					err = String.Format(TableMess.Table["ErrDateMin"], date_min.ToString("d"));
				else if (d.Date > date_max)
					err = String.Format(TableMess.Table["ErrDateMax"], date_max.ToString("d"));
				if (err != null)
				{
					MyMessageBox.Show(this, err, TableMess.Table["ErrHeading"], MessageBoxButtons.OK, MessageBoxIcon.Exclamation, GrowRate, LangDocument.Document.DocumentElement);
					TextDate.Focus();
					e.Cancel = true;
				}
			}
			if (!e.Cancel)
			{
				Init.FormSave(this);
				Init.FileSave(IName);
			}
		}
	}
}
