/*
 * Takes a payment card and its holder in a dialog. The working constructor fills the card-type
 * list from CardTypes and the state list from TheStates, so each list's index leads back to its
 * source. CardType, DateExpire and DataCardholder read and write the controls through those
 * indexes. On Load the form is scaled and its saved settings applied. When the dialog closes with
 * OK, FormCreditCard_FormClosing runs the checks in a fixed order, reports only the first failure
 * and keeps the dialog open; settings are saved only when the close goes ahead.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using DataNetCommon;

namespace Library
{
	/// <summary>
	/// The dialog that takes a payment card: its type, number, expiry, name and security code,
	/// and the cardholder's name, address, phone and e-mail (DataCardholder). OK is refused
	/// until the card is complete, valid and not expired.
	/// </summary>
	public class FormCreditCard : Form
	{
		private CtrlStringTable TableMess;
		private CtrlLangDocument LangDocument;
		private Button PushOK;
		private Button PushCancel;
		private ComboBox ComboCardType;
		public TextBox TextCardNumber;
		private NumericUpDown NumberMonth;
		private NumericUpDown NumberYear;
		public TextBox TextCardName;
		private Label MenuCardName;
		public TextBox TextCardSecurity;
		private GroupBox GroupHolder;
		private TextBox TextNameFirst;
		private TextBox TextNameMiddle;
		private TextBox TextNameLast;
		private TextBox TextAddLine1;
		private TextBox TextAddLine2;
		private TextBox TextCity;
		private ComboBox ComboState;
		private TextBox TextCountry;
		private TextBox TextZip;
		private TextBox TextPhone;
		private TextBox TextEMail;

		private string IName;
		public InitFile Init;
		private Sizer TheSizer;
		private float FontScale;
		private int LocaleForm;
		private StateList TheStates;
		/// <summary>
		/// Holds the codes in the same order as ComboCardType's items, so the combo's SelectedIndex
		/// indexes it directly.
		/// </summary>
		private ArrayList CardTypes;
		/// <summary>
		/// Packet last given to DataCardholder; its getter starts from it, so values the form does
		/// not show go back out unchanged.
		/// </summary>
		private Packet data_cardholder;
		private GlyphHint h_menu;

		/// <summary>
		/// Offers defaults for a text box (the name on the card: "CardName").
		/// </summary>
		public event CallbackDefaultMenu DefaultMenu;

		/// <summary>
		/// Language Constructor
		/// </summary>
		public FormCreditCard(XmlElement e)
		{
			InitializeComponent();
			// The FormMessageBox type is added to LangDocument, whose document goes to
			// MyMessageBox.Show with each error.
			LangDocument.Add(new Type[] { typeof(FormMessageBox) });
			LangManager.PushControl(e, this);
		}

		/// <summary>
		/// card_types holds the codes of the card types taken ("VISA", "MC", …); empty, the
		/// common ones. locale_form 0 names the cardholder's state by its code, any other by its
		/// name.
		/// </summary>
		public FormCreditCard(float font_scale, int locale_form, StateList the_states, ArrayList card_types)
		{
			InitializeComponent();
			LangDocument.Add(new Type[] { typeof(FormMessageBox) });
			IName = "FormCreditCard.Init";
			Init = new InitFile();
			TheSizer = new Sizer(this);
			FontScale = font_scale;
			LocaleForm = locale_form;
			TheStates = the_states;
			// A copy, so the caller's list can change later without shifting the indexes behind
			// ComboCardType.
			CardTypes = new ArrayList(card_types);
			if (CardTypes.Count == 0) CardTypes.AddRange(new string[] { "VISA", "MC", "AMEX", "DISC" });
			foreach (string t in CardTypes)
			{
				ComboCardType.Items.Add(CreditCardNumber.GetTypeName(t));
			}
			// The blank item at index 0 means no state, so state i of TheStates sits at combo
			// index i + 1; both DataCardholder accessors use this offset.
			ComboState.Items.Add(String.Empty);
			if (TheStates != null)
			{
				foreach (StateItem s in TheStates.States)
				{
					ComboState.Items.Add(LocaleForm == 0 ? s.StateCode : s.StateName);
				}
			}
			DateExpire = DateTime.Today;
			// Setting an empty packet clears the cardholder boxes and selects TheStates.Default
			// when there is one.
			DataCardholder = new Packet();
			MenuCardName.Image = GlyphDraw.Menu(font_scale, 12, 20);
			h_menu = new GlyphHint();
			h_menu.Hook(MenuCardName);
		}

		private void InitializeComponent()
		{
			TableMess = new CtrlStringTable();
			TableMess.Name = "TableMess";
			TableMess.Table = new StringTable(
				"<StringTable>" +
				"<ErrHeading Text=\"Error\" />" +
				"<ErrCardType Text=\"Choose the type of card\" />" +
				"<ErrCardNumber Text=\"The card number is not valid\" />" +
				"<ErrDateExpire Text=\"The card has expired\" />" +
				"<ErrCardName Text=\"Enter the name on the card\" />" +
				"<ErrCardSecurity Text=\"Enter the security code: 3 or 4 digits\" />" +
				"<HintMenu Text=\"Defaults\" />" +
				"</StringTable>");
			TableMess.Visible = false;
			LangDocument = new CtrlLangDocument();
			LangDocument.Name = "LangDocument";
			LangDocument.Visible = false;
			AddLabel(this, "LabelCardType", "Card Type", 12, 120);
			ComboCardType = new ComboBox();
			ComboCardType.Name = "ComboCardType";
			ComboCardType.DropDownStyle = ComboBoxStyle.DropDownList;
			ComboCardType.SetBounds(128, 8, 160, 21);
			Controls.Add(ComboCardType);
			AddLabel(this, "LabelCardNumber", "Card Number", 36, 120);
			TextCardNumber = AddText(this, "TextCardNumber", 128, 32, 160, 23);
			AddLabel(this, "LabelDateExpire", "Expires (Month, Year)", 60, 120);
			NumberMonth = AddNumber("NumberMonth", 128, 1, 12);
			NumberYear = AddNumber("NumberYear", 184, 2000, 2099);
			NumberYear.Width = 64;
			AddLabel(this, "LabelCardName", "Name on Card", 84, 120);
			TextCardName = AddText(this, "TextCardName", 128, 80, 240, 40);
			MenuCardName = new Label();
			MenuCardName.Name = "MenuCardName";
			MenuCardName.Cursor = Cursors.Hand;
			MenuCardName.SetBounds(372, 80, 12, 20);
			MenuCardName.Click += new EventHandler(MenuCardName_Click);
			Controls.Add(MenuCardName);
			AddLabel(this, "LabelCardSecurity", "Security Code", 108, 120);
			TextCardSecurity = AddText(this, "TextCardSecurity", 128, 104, 48, 4);
			GroupHolder = new GroupBox();
			GroupHolder.Name = "GroupHolder";
			GroupHolder.Text = "Cardholder";
			GroupHolder.SetBounds(8, 132, 384, 220);
			Controls.Add(GroupHolder);
			AddLabel(GroupHolder, "LabelName", "Name (First, Middle, Last)", 20, 368);
			TextNameFirst = AddText(GroupHolder, "TextNameFirst", 8, 36, 128, 30);
			TextNameMiddle = AddText(GroupHolder, "TextNameMiddle", 140, 36, 88, 30);
			TextNameLast = AddText(GroupHolder, "TextNameLast", 232, 36, 144, 30);
			AddLabel(GroupHolder, "LabelAddress", "Address", 68, 112);
			TextAddLine1 = AddText(GroupHolder, "TextAddLine1", 120, 64, 256, 40);
			TextAddLine2 = AddText(GroupHolder, "TextAddLine2", 120, 88, 256, 40);
			AddLabel(GroupHolder, "LabelCity", "City, State", 116, 112);
			TextCity = AddText(GroupHolder, "TextCity", 120, 112, 160, 30);
			ComboState = new ComboBox();
			ComboState.Name = "ComboState";
			ComboState.DropDownStyle = ComboBoxStyle.DropDownList;
			ComboState.SetBounds(284, 112, 92, 21);
			GroupHolder.Controls.Add(ComboState);
			AddLabel(GroupHolder, "LabelCountry", "Country, Zip", 140, 112);
			TextCountry = AddText(GroupHolder, "TextCountry", 120, 136, 160, 30);
			TextZip = AddText(GroupHolder, "TextZip", 284, 136, 92, 10);
			AddLabel(GroupHolder, "LabelPhone", "Phone", 164, 112);
			TextPhone = AddText(GroupHolder, "TextPhone", 120, 160, 160, 20);
			AddLabel(GroupHolder, "LabelEMail", "E-Mail", 188, 112);
			TextEMail = AddText(GroupHolder, "TextEMail", 120, 184, 256, 60);
			PushOK = new Button();
			PushOK.Name = "PushOK";
			PushOK.Text = "OK";
			PushOK.DialogResult = DialogResult.OK;
			PushOK.SetBounds(240, 360, 73, 23);
			PushCancel = new Button();
			PushCancel.Name = "PushCancel";
			PushCancel.Text = "Cancel";
			PushCancel.DialogResult = DialogResult.Cancel;
			PushCancel.SetBounds(318, 360, 73, 23);
			Controls.AddRange(new Control[] { PushOK, PushCancel, TableMess, LangDocument });
			AcceptButton = PushOK;
			CancelButton = PushCancel;
			AutoScaleMode = AutoScaleMode.None;
			ClientSize = new Size(400, 392);
			ControlBox = false;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "FormCreditCard";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			Text = "Credit Card";
			Load += new EventHandler(FormCreditCard_Load);
			FormClosing += new FormClosingEventHandler(FormCreditCard_FormClosing);
		}

		private static void AddLabel(Control parent, string name, string text, int y, int w)
		{
			Label l = new Label();
			l.Name = name;
			l.Text = text;
			l.SetBounds(8, y, w, 16);
			parent.Controls.Add(l);
		}

		private static TextBox AddText(Control parent, string name, int x, int y, int w, int max)
		{
			TextBox t = new TextBox();
			t.Name = name;
			t.MaxLength = max;
			t.SetBounds(x, y, w, 20);
			parent.Controls.Add(t);
			return t;
		}

		private NumericUpDown AddNumber(string name, int x, int min, int max)
		{
			NumericUpDown n = new NumericUpDown();
			n.Name = name;
			n.Minimum = min;
			n.Maximum = max;
			n.SetBounds(x, 56, 48, 20);
			Controls.Add(n);
			return n;
		}

		/// <summary>
		/// The code of the card's type; empty when none is chosen.
		/// </summary>
		public string CardType
		{
			get { return ComboCardType.SelectedIndex == -1 ? String.Empty : (string)CardTypes[ComboCardType.SelectedIndex]; }
			set
			{
				int k = -1;
				for (int i = 0; i < CardTypes.Count; i++)
				{
					// The match ignores case and a later duplicate wins; a code not found leaves k
					// at -1, which clears the selection.
					if (String.Compare((string)CardTypes[i], value, true) == 0) k = i;
				}
				ComboCardType.SelectedIndex = k;
			}
		}

		/// <summary>
		/// The last day of the card's month of expiry.
		/// </summary>
		public DateTime DateExpire
		{
			get
			{
				int y = (int)NumberYear.Value;
				int m = (int)NumberMonth.Value;
				// Month 2 of a leap year gives day 29, so the card counts as valid through its
				// whole month when compared with today.
				return new DateTime(y, m, DateTime.DaysInMonth(y, m));
			}
			set
			{
				// A year outside 2000 to 2099 is pulled to the nearer end, as NumberYear would
				// reject it; a DateTime's month is always 1 to 12.
				NumberYear.Value = Math.Max(NumberYear.Minimum, Math.Min(NumberYear.Maximum, value.Year));
				NumberMonth.Value = value.Month;
			}
		}

		/// <summary>
		/// The cardholder: NameFirst, NameMiddle, NameLast, Name, AddLine1, AddLine2, Address,
		/// City, StateCode, StateName, Country, Zip, Locale, Phone, EMail; other values given
		/// are kept.
		/// </summary>
		public Packet DataCardholder
		{
			get
			{
				Packet p = new Packet();
				// Starting from the stored packet keeps its other values; the fields below then
				// overwrite what the form shows.
				p.Import(data_cardholder, true);
				string first = TextNameFirst.Text.Trim();
				string middle = TextNameMiddle.Text.Trim();
				string last = TextNameLast.Text.Trim();
				p["NameFirst"] = first;
				p["NameMiddle"] = middle;
				p["NameLast"] = last;
				p["Name"] = PersonName.NameFull(first, middle, last);
				p["AddLine1"] = TextAddLine1.Text.Trim();
				p["AddLine2"] = TextAddLine2.Text.Trim();
				p["Address"] = AddressMultiline.Assemble(TextAddLine1.Text, TextAddLine2.Text);
				p["City"] = TextCity.Text.Trim();
				string code = String.Empty;
				string name = String.Empty;
				// Index 0 is the blank item, which leaves code and name empty; higher indexes
				// exist only when TheStates was given.
				if (ComboState.SelectedIndex > 0)
				{
					StateItem s = (StateItem)TheStates.States[ComboState.SelectedIndex - 1];
					code = s.StateCode;
					name = s.StateName;
				}
				p["StateCode"] = code;
				p["StateName"] = name;
				p["Country"] = TextCountry.Text.Trim();
				p["Zip"] = TextZip.Text.Trim();
				p["Locale"] = AddressLocale.Assemble(TextCity.Text, LocaleForm == 0 ? code : name, TextCountry.Text, TextZip.Text);
				p["Phone"] = TextPhone.Text.Trim();
				p["EMail"] = TextEMail.Text.Trim();
				return p;
			}
			set
			{
				// A null packet is replaced by an empty one, so the reads below and the getter's
				// import always have a packet.
				data_cardholder = value ?? new Packet();
				TextNameFirst.Text = data_cardholder.GetString("NameFirst");
				TextNameMiddle.Text = data_cardholder.GetString("NameMiddle");
				TextNameLast.Text = data_cardholder.GetString("NameLast");
				TextAddLine1.Text = data_cardholder.GetString("AddLine1");
				TextAddLine2.Text = data_cardholder.GetString("AddLine2");
				TextCity.Text = data_cardholder.GetString("City");
				// A cardholder without a state starts with the list's default.
				string code = data_cardholder.GetString("StateCode");
				if (code.Length == 0 && TheStates != null) code = TheStates.Default;
				// Starts on the blank item; the loop then picks the last state whose code matches
				// without regard to case, and an unmatched code stays blank.
				ComboState.SelectedIndex = 0;
				for (int i = 0; TheStates != null && i < TheStates.States.Count; i++)
				{
					if (String.Compare(((StateItem)TheStates.States[i]).StateCode, code, true) == 0) ComboState.SelectedIndex = i + 1;
				}
				TextCountry.Text = data_cardholder.GetString("Country");
				TextZip.Text = data_cardholder.GetString("Zip");
				TextPhone.Text = data_cardholder.GetString("Phone");
				TextEMail.Text = data_cardholder.GetString("EMail");
			}
		}

		private void FormCreditCard_Load(object sender, EventArgs e)
		{
			// Scaling comes before the saved settings are loaded and applied to the form.
			TheSizer.Update(FontScale);
			TheSizer.FormSize(FontScale);
			Init.FileLoad(IName);
			Init.FormLoad(this);
			h_menu.Scale = FontScale;
			h_menu.Hint = TableMess.Table["HintMenu"];
			// The menu glyph shows only when someone offers the defaults.
			MenuCardName.Visible = DefaultMenu != null;
		}

		private void FormCreditCard_FormClosing(object sender, FormClosingEventArgs e)
		{
			h_menu.Popup.DisplayOff();
			if (DialogResult == DialogResult.OK)
			{
				string err = null;
				Control at = null;
				// Checks run in order and stop at the first failure: with no type chosen, a bad
				// number is not reported until the type is set.
				if (CardType.Length == 0)
				{
					err = "ErrCardType";
					at = ComboCardType;
				}
				else if (!TestCardNumber(TextCardNumber.Text))
				{
					err = "ErrCardNumber";
					at = TextCardNumber;
				}
				else if (DateExpire < DateTime.Today)
				{
					err = "ErrDateExpire";
					at = NumberMonth;
				}
				else if (TextCardName.Text.Trim().Length == 0)
				{
					err = "ErrCardName";
					at = TextCardName;
				}
				else if (!TestCardSecurity(TextCardSecurity.Text.Trim()))
				{
					err = "ErrCardSecurity";
					at = TextCardSecurity;
				}
				if (err != null)
				{
					MyMessageBox.Show(this, TableMess.Table[err], TableMess.Table["ErrHeading"], MessageBoxButtons.OK, MessageBoxIcon.Exclamation, FontScale, LangDocument.Document.DocumentElement);
					at.Focus();
					// Cancelling keeps the dialog open and also skips the settings save below.
					e.Cancel = true;
				}
			}
			if (!e.Cancel)
			{
				Init.FormSave(this);
				Init.FileSave(IName);
			}
		}

		private void MenuCardName_Click(object sender, EventArgs e)
		{
			if (DefaultMenu != null) DefaultMenu(TextCardName, "CardName");
		}

		/// <summary>
		/// A card number: 12 to 19 digits (spaces and dashes between them allowed) whose Luhn
		/// check digit is right.
		/// </summary>
		private static bool TestCardNumber(string text)
		{
			// Spaces and dashes are removed before the length check; any other non-digit fails in
			// the loop.
			string digits = text.Replace(" ", String.Empty).Replace("-", String.Empty);
			if (digits.Length < 12 || digits.Length > 19) return false;
			int sum = 0;
			for (int i = 0; i < digits.Length; i++)
			{
				char c = digits[digits.Length - 1 - i];
				if (c < '0' || c > '9') return false;
				int d = c - '0';
				// Counting from the right, every second digit is doubled, and 9 is taken off a
				// result over 9: 7 becomes 14, then 5. For 4111 1111 1111 1111 the sum is 8 plain
				// ones, 7 doubled ones (14) and the doubled 4 (8), 30 in all, so it passes.
				if (i % 2 == 1)
				{
					d *= 2;
					if (d > 9) d -= 9;
				}
				sum += d;
			}
			return sum % 10 == 0;
		}

		private static bool TestCardSecurity(string text)
		{
			// "123" and "1234" pass, while "12" and "12a" fail; the caller trims the text first.
			if (text.Length < 3 || text.Length > 4) return false;
			foreach (char c in text)
			{
				if (c < '0' || c > '9') return false;
			}
			return true;
		}
	}
}
