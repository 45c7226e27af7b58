/*
 * Runs a modal payment dialog that takes an amount held inside a caller-set range, one of four
 * payment methods, the details that method needs, an optional four-digit promotion number and an
 * agent signature. The caller builds it with the primary constructor, sets the display properties,
 * the allowed methods and AmountMin/AmountMax, then sets TheMethod and the method details, and
 * reads the same properties back after an OK result. Choosing a method runs ResolveMethod, which
 * enables the bank, check and card panels that method uses and clears and disables the others. The
 * detail setters store values only while their panel is enabled, so they must come after
 * TheMethod. Card details live in private fields filled by a FormCreditCard child dialog, and
 * closing with OK runs a chain of checks that cancels the close at the first failure.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using DataNetCommon;
using DataNetModule;
using Library;

namespace MelmeVex {

	/// <summary>
	/// Payment Amount and Method Form
	/// </summary>
	//=========================================================================
	public class FormCashierPayAmount : Form {

		// Requires these arguments:
		private bool HomeOffice;
		/// <summary>
		/// Key under which Init loads and saves this form's settings; the primary constructor sets
		/// it.
		/// </summary>
		private string IName;
		/// <summary>
		/// Settings store for this form; child dialogs get it as their Init.Parent so their
		/// settings hang off this one.
		/// </summary>
		public InitFile Init;

		// Form Scaling and Layout
		private Sizer TheSizer;
		/// <summary>
		/// Scale passed to the sizer, glyphs, hints, message boxes and child dialogs.
		/// </summary>
		private float FontScale;
		private int LocaleForm;

		// Form Data
		private StateList TheStates;
		/// <summary>
		/// Number format used both to parse and to format TextAmount, so both directions stay in
		/// the same culture.
		/// </summary>
		private System.Globalization.NumberFormatInfo FormInfo;
		/// <summary>
		/// Picks the NumberToText speller that writes the amount in words.
		/// </summary>
		private string LangKey;

		// Form Controls
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Holds the localized hint, error and question strings looked up by key, such as
		/// "ErrAmount" or "AskSignature".
		/// </summary>
		private CtrlStringTable TableMess;
		private Button PushCancel;
		private Button PushOK;
		private CtrlLangDocument LangDocument;
		private CtrlSignature SignatureAgent;
		private Label TextNumber;
		private Label LabelNumber;
		private Label TextProduct;
		private Label LabelProduct;
		private Label TextClientName;
		private Label LabelClientName;
		private Label TextCurrencyName;
		private Label LabelCurrencyName;
		private Label LabelAmount;
		private TextBox TextAmount;
		private Label TextAmountText;
		private Button PushCard;
		private Button PushLotteryPick;
		private CheckBox CheckLottery;
		private Label MenuBankName;
		public Panel PanelBank;
			private Label LabelBankName;
			public TextBox TextBankName;
			private Label LabelBankRouting;
			public TextBox TextBankRouting;
			private Label LabelAccountNumber;
			public TextBox TextAccountNumber;
		public Panel PanelCheck;
			private Label LabelCheckNumber;
			public TextBox TextCheckNumber;
		public Panel PanelCard;
		private Panel PanelLottery;
			private Label LabelLotteryNumber;
			private TextBox TextLotteryNumber;
			private Label LabelLotteryHint;
		private Label TextDescribe;
		private Label LabelDescribe;

		// Ledger Data
		private string currency_code;
		/// <summary>
		/// Clamp range for Amount; both start at zero, so until AmountMax is set above zero every
		/// amount is clamped to zero and OK fails with ErrAmount.
		/// </summary>
		private decimal amount_min;
		private decimal amount_max;
		// From Cash Control
		private RadioButton RadioMethodCash;
		// From Check Control
		private RadioButton RadioMethodCheck;
		// From Credit and Debit
		private RadioButton RadioMethodAuto;
		private RadioButton RadioMethodCard;
		private Label TextAgentAgency;
		private Label LabelAgentAgency;
		private Label TextAgentName;
		private Label LabelAgentName;
		// From Credit
		private string card_type;
		/// <summary>
		/// Card details are kept in fields rather than controls because FormCreditCard edits them;
		/// ResolveMethod resets them whenever the card method is not chosen.
		/// </summary>
		private string card_number;
		private DateTime date_expire;
		private string card_name;
		private string card_security;
		/// <summary>
		/// Name/value packet filled by FormCreditCard; ResolveMethod replaces it with an empty
		/// Packet when the card method is left.
		/// </summary>
		private Packet data_cardholder;

		// Form Utility
		private GlyphHint h_menu;
		/// <summary>
		/// Optional callback that fills a text box from a menu of stored values; when null, the
		/// bank-name menu glyph is hidden at load.
		/// </summary>
		public CallbackDefaultMenu DefaultMenu;

		/// <summary>
		/// Language Constructor
		/// </summary>
		//---------------------------------------------------------------------
		public FormCashierPayAmount(XmlElement e) {
			// Language constructor: builds the controls and language document and passes this form
			// to LangManager.PushControl with the given element; it sets none of the state the
			// primary constructor sets.
			InitializeComponent();
			// Registers the child dialogs so their localized text travels in this form's language
			// document and can be pulled into them when they open.
			LangDocument.Add(new Type[]{typeof(FormMessageBox), typeof(FormCreditCard), typeof(FormSignature)});
			LangManager.PushControl(e, this);
		}//Constructor

		/// <summary>
		/// Primary Constructor
		/// </summary>
		//---------------------------------------------------------------------
		public FormCashierPayAmount(
			bool home_office,
			float font_scale,
			int locale_form,
			StateList the_states,
			System.Globalization.NumberFormatInfo form_info,
			string lang_key
		) {
			InitializeComponent();
			LangDocument.Add(new Type[]{typeof(FormMessageBox), typeof(FormCreditCard), typeof(FormSignature)});
			// Inputs must be stored before the Amount, TheMethod and HasLottery setters below run,
			// because the Amount setter reads FormInfo and LangKey.
			HomeOffice = home_office;
			// Settings key used by Init.FileLoad and FileSave.
			IName = "FormCashierPayAmount.Init";
			Init = new InitFile();
			TheSizer = new Sizer(this);
			FontScale = font_scale;
			LocaleForm = locale_form;
			TheStates = the_states;
			FormInfo = form_info;
			LangKey = lang_key;
			// With min and max both still zero this shows 0.00 and its words in TextAmountText.
			Amount = 0.00M;
			// Every radio button is still enabled here, so this checks Cash and ResolveMethod
			// clears and disables the bank, check and card panels.
			TheMethod = 0;
			// Runs while CheckLottery is still enabled, so the setter really clears the box and
			// ResolveLottery disables the lottery panel; placed after the HomeOffice check, the
			// setter would skip both and the panel would stay enabled.
			HasLottery = false;

			// Disable promotions if not at home office.
			if (!HomeOffice) {
				// Outside the home office the promotion box stays unchecked and locked; HasLottery
				// then ignores any value set.
				CheckLottery.Enabled = false;
			}// if

			// Get the Bitmaps
			Bitmap b_menu = GlyphDraw.Menu(font_scale, 12, 20);
			// Draws the small menu glyph shown beside the bank-name box.
			MenuBankName.Image = b_menu;

			// Allocate Hints
			h_menu = new GlyphHint();
			// Attaches a hover hint to the glyph; its text and scale are set in Load, once the
			// string table is available.
			h_menu.Hook(MenuBankName);
		}//Constructor

		/// <summary>
		/// Policy Number
		/// </summary>
		//---------------------------------------------------------------------
		public string PolicyNumber {
			// Display-only fields such as this one are plain labels; the form never validates or
			// edits them.
			get {
				return TextNumber.Text;
			}//get
			set {
				TextNumber.Text = value;
			}//set
		}// PolicyNumber

		/// <summary>
		/// Product
		/// </summary>
		//---------------------------------------------------------------------
		public string Product {
			get {
				return TextProduct.Text;
			}//get
			set {
				TextProduct.Text = value;
			}//set
		}//Product

		/// <summary>
		/// Client
		/// </summary>
		//---------------------------------------------------------------------
		public string ClientName {
			get {
				return TextClientName.Text;
			}//get
			set {
				TextClientName.Text = value;
			}//set
		}//ClientName

		/// <summary>
		/// Description
		/// </summary>
		//---------------------------------------------------------------------
		public string Description {
			get {
				return TextDescribe.Text;
			}//get
			set {
				TextDescribe.Text = value;
			}//set
		}//Description

		/// <summary>
		/// Currency Code
		/// </summary>
		//---------------------------------------------------------------------
		public string CurrencyCode {
			get {
				return currency_code;
			}//get
			set {
				currency_code = value;
				// Setting the code also refreshes the visible currency name, which CurrencyName
				// reads back.
				TextCurrencyName.Text = TextForm.GetCurrencyName(currency_code);
			}//set
		}//CurrencyCode

		/// <summary>
		/// Currency Name
		/// </summary>
		//---------------------------------------------------------------------
		public string CurrencyName {
			get {
				return TextCurrencyName.Text;
			}//get
		}//CurrencyName

		/// <summary>
		/// Amount Minimum
		/// </summary>
		//---------------------------------------------------------------------
		public decimal AmountMin {
			get {
				return amount_min;
			}//get
			set {
				// Each bound setter ends with Amount = Amount, which reparses the current text and
				// clamps it again to the new range.
				amount_min = value;
				Amount = Amount;
			}//set
		}//AmountMin

		/// <summary>
		/// Amount Maximum
		/// </summary>
		//---------------------------------------------------------------------
		public decimal AmountMax {
			get {
				return amount_max;
			}//get
			set {
				amount_max = value;
				Amount = Amount;
			}//set
		}//AmountMax

		/// <summary>
		/// Amount
		/// </summary>
		//---------------------------------------------------------------------
		public decimal Amount {
			get {
				// The amount is not cached; every read reparses the text box with FormInfo, so
				// typed but unformatted text is read as it stands.
				return TextForm.GetDecimal(TextAmount.Text, FormInfo);
			}//get
			set {
				// Check Range
				decimal x = Math.Max(amount_min, Math.Min(amount_max, value));
				// Clamps as max(min, min(max, value)); with min 10 and max 500, 750 becomes 500
				// and 5 becomes 10. If min exceeds max, min wins: min 10, max 5, value 7 gives
				// min(5, 7) = 5, then max(10, 5) = 10.
				TextAmount.Text = TextForm.SetDollar(x, 2, FormInfo);
				// Convert the decimal to text (always two places).
				NumberToText n = NumberToText.FromLangKey(LangKey);
				// Spells the clamped amount in words with two decimal places, using the speller
				// chosen by LangKey.
				TextAmountText.Text = n.Real(x, 2);
			}//set
		}//Amount

		/// <summary>
		/// Amount To Text
		/// </summary>
		//---------------------------------------------------------------------
		public string AmountText {
			get {
				return TextAmountText.Text;
			}//get
		}//AmountText

		/// <summary>
		/// Can Cash
		/// </summary>
		//---------------------------------------------------------------------
		public bool CanCash {
			get {
				return RadioMethodCash.Enabled;
			}//get
			set {
				// Unchecks before disabling so TheMethod cannot report a method that is no longer
				// allowed; the CheckedChanged handlers act only when a button becomes checked, so
				// the panels are not re-resolved here.
				if (!value) {
					RadioMethodCash.Checked = false;
				}//if
				RadioMethodCash.Enabled = value;
			}//set
		}//CanCash

		/// <summary>
		/// Can Check
		/// </summary>
		//---------------------------------------------------------------------
		public bool CanCheck {
			get {
				return RadioMethodCheck.Enabled;
			}//get
			set {
				if (!value) {
					RadioMethodCheck.Checked = false;
				}//if
				RadioMethodCheck.Enabled = value;
			}//set
		}//CanCheck

		/// <summary>
		/// Can Automatic Debit
		/// </summary>
		//---------------------------------------------------------------------
		public bool CanAuto {
			get {
				return RadioMethodAuto.Enabled;
			}//get
			set {
				if (!value) {
					RadioMethodAuto.Checked = false;
				}//if
				RadioMethodAuto.Enabled = value;
			}//set
		}//CanAuto

		/// <summary>
		/// Can Credit Card
		/// </summary>
		//---------------------------------------------------------------------
		public bool CanCard {
			get {
				return RadioMethodCard.Enabled;
			}//get
			set {
				if (!value) {
					RadioMethodCard.Checked = false;
				}//if
				RadioMethodCard.Enabled = value;
			}//set
		}//CanCard

		/// <summary>
		/// Method
		/// </summary>
		//---------------------------------------------------------------------
		public long TheMethod {
			get {
				// Returns 0 cash, 1 check, 2 automatic debit, 3 card, or -1 when no button is
				// checked; a later match overwrites an earlier one.
				long answer = -1;
				if (RadioMethodCash.Checked) {
					answer = 0;
				}//if
				if (RadioMethodCheck.Checked) {
					answer = 1;
				}//if
				if (RadioMethodAuto.Checked) {
					answer = 2;
				}//if
				if (RadioMethodCard.Checked) {
					answer = 3;
				}//if
				return answer;
			}//get
			set {
				// Keep track of current method.
				long original = -1;
				// The fallback is the first enabled method in the order cash, check, automatic
				// debit, card, not the method that was checked; if none is enabled it stays -1.
				if (RadioMethodCash.Enabled) {
					original = 0;
				} else if (RadioMethodCheck.Enabled) {
					original = 1;
				} else if (RadioMethodAuto.Enabled) {
					original = 2;
				} else if (RadioMethodCard.Enabled) {
					original = 3;
				}//if

				// Check that there is a valid method.
				long m = value;
				// A requested method whose button is disabled is replaced by the fallback.
				// Example: value 0 with Cash disabled and Check enabled gives m = 1, so Check is
				// checked and the bank and check panels open.
				if ((m == 0) && (!RadioMethodCash.Enabled)) {
					m = original;
				}//if
				if ((m == 1) && (!RadioMethodCheck.Enabled)) {
					m = original;
				}//if
				if ((m == 2) && (!RadioMethodAuto.Enabled)) {
					m = original;
				}//if
				if ((m == 3) && (!RadioMethodCard.Enabled)) {
					m = original;
				}//if

				// Get Method
				switch (m) {
				// A value outside 0 to 3, or a fallback of -1, checks nothing and leaves the
				// current selection. Checking a button fires its CheckedChanged handler, which
				// already runs ResolveMethod; the call after the switch covers the case where the
				// button was already checked.
				case 0:
					RadioMethodCash.Checked = true;
					break;
				case 1:
					RadioMethodCheck.Checked = true;
					break;
				case 2:
					RadioMethodAuto.Checked = true;
					break;
				case 3:
					RadioMethodCard.Checked = true;
					break;
				}//switch
				// Resolve
				ResolveMethod();
			}//set
		}//TheMethod

		/// <summary>
		/// Bank Name
		/// </summary>
		//---------------------------------------------------------------------
		public string BankName {
			get {
				return TextBankName.Text;
			}//get
			set {
				// Ignored while the bank panel is disabled, so set TheMethod to check or automatic
				// debit first; BankRouting and AccountNumber follow the same rule.
				if (PanelBank.Enabled) {
					TextBankName.Text = value;
				}//if
			}//set
		}//BankName

		/// <summary>
		/// Bank Routing
		/// </summary>
		//---------------------------------------------------------------------
		public string BankRouting {
			get {
				return TextBankRouting.Text;
			}//get
			set {
				if (PanelBank.Enabled) {
					TextBankRouting.Text = value;
				}//if
			}//set
		}//BankRouting

		/// <summary>
		/// Account Number
		/// </summary>
		//---------------------------------------------------------------------
		public string AccountNumber {
			get {
				return TextAccountNumber.Text;
			}//get
			set {
				if (PanelBank.Enabled) {
					TextAccountNumber.Text = value;
				}//if
			}//set
		}//AccountNumber

		/// <summary>
		/// Check Number
		/// </summary>
		//---------------------------------------------------------------------
		public string CheckNumber {
			get {
				return TextCheckNumber.Text;
			}//get
			set {
				if (PanelCheck.Enabled) {
					TextCheckNumber.Text = value;
				}//if
			}//set
		}//CheckNumber

		/// <summary>
		/// Card Type
		/// </summary>
		//---------------------------------------------------------------------
		public string CardType {
			get {
				return card_type;
			}//get
			set {
				// Card values are taken only while the card method is active; otherwise they are
				// dropped, and ResolveMethod would reset them anyway.
				if (PanelCard.Enabled) {
					card_type = value;
				}//if
			}//set
		}//CardType

		/// <summary>
		/// Card Number
		/// </summary>
		//---------------------------------------------------------------------
		public string CardNumber {
			get {
				return card_number;
			}//get
			set {
				if (PanelCard.Enabled) {
					card_number = value;
				}//if
			}//set
		}//CardNumber

		/// <summary>
		/// Date Expire
		/// </summary>
		//---------------------------------------------------------------------
		public DateTime DateExpire {
			get {
				return date_expire;
			}//get
			set {
				if (PanelCard.Enabled) {
					date_expire = value;
				}//if
			}//set
		}//DateExpire

		/// <summary>
		/// Card Name
		/// </summary>
		//---------------------------------------------------------------------
		public string CardName {
			get {
				return card_name;
			}//get
			set {
				if (PanelCard.Enabled) {
					card_name = value;
				}//if
			}//set
		}//CardName

		/// <summary>
		/// Card Security
		/// </summary>
		//---------------------------------------------------------------------
		public string CardSecurity {
			get {
				return card_security;
			}//get
			set {
				if (PanelCard.Enabled) {
					card_security = value;
				}//if
			}//set
		}//CardSecurity

		/// <summary>
		/// Card Data Cardholder
		/// </summary>
		/// <remarks>
		/// This is a list of name/value pairs.
		/// Header is set to "CardData" and
		/// Trailing is set to "Cardholder".
		/// </remarks>
		//---------------------------------------------------------------------
		public Packet DataCardholder {
			get {
				return data_cardholder;
			}//get
			set {
				if (PanelCard.Enabled) {
					data_cardholder = value;
				}//if
			}//set
		}//DataCardholder

		/// <summary>
		/// Has Lottery
		/// </summary>
		//---------------------------------------------------------------------
		public bool HasLottery {
			get {
				return CheckLottery.Checked;
			}//get
			set {
				// Ignored once CheckLottery is disabled; otherwise updates the box and syncs the
				// lottery panel at once.
				if (CheckLottery.Enabled) {
					CheckLottery.Checked = value;
					ResolveLottery();
				}//if
			}//set
		}//HasLottery

		/// <summary>
		/// Lottery Number
		/// </summary>
		//---------------------------------------------------------------------
		public string LotteryNumber {
			get {
				// Returns the trimmed text, the same form that the OK check tests.
				return TextLotteryNumber.Text.Trim();
			}//get
			set {
				if (PanelLottery.Enabled) {
					TextLotteryNumber.Text = value;
				}//if
			}//set
		}//LotteryNumber

		/// <summary>
		/// Agency
		/// </summary>
		//---------------------------------------------------------------------
		public string AgentAgency {
			get {
				return TextAgentAgency.Text;
			}//get
			set {
				TextAgentAgency.Text = value;
			}//set
		}//AgentAgency

		/// <summary>
		/// Agent
		/// </summary>
		//---------------------------------------------------------------------
		public string AgentName {
			get {
				return TextAgentName.Text;
			}//get
			set {
				TextAgentName.Text = value;
			}//set
		}//AgentName

		/// <summary>
		/// Signature of Agent
		/// </summary>
		//---------------------------------------------------------------------
		public Bitmap AgentSignature {
			get {
				// Passes through to the signature control; whether it counts as signed is tracked
				// by that control's Signed flag, which OK requires.
				return SignatureAgent.Signature;
			}//get
			set {
				SignatureAgent.Signature = value;
			}//set
		}//SignatureAgent

		/// <summary>
		/// Sub Default Menu
		/// </summary>
		//-------------------------------------------------------------------------
		private void SubDefaultMenu(TextBox Input, string Type) {
			// Forwards the child card dialog's menu requests to this form's callback; it is
			// attached only when DefaultMenu is not null.
			DefaultMenu(Input, Type);
		}//SubDefaultMenu

		/// <summary>
		/// Form Load
		/// </summary>
		//---------------------------------------------------------------------
		private void FormCashierPayAmount_Load(object sender, EventArgs e) {
			// Determine the size of objects on the form.
			TheSizer.Update(FontScale);
			// Sizing must happen before Init.FormLoad so that any saved settings are applied to
			// the scaled layout.
			TheSizer.FormSize(FontScale);

			// Initialize Interface from INI and Command-Line Arguments
			Init.FileLoad(IName);
			// Loads the settings file for IName and applies it to this form.
			Init.FormLoad(this);

			// Allocate Hints
			h_menu.Scale = FontScale;
			// The hint text comes from the string table, so it follows the loaded language.
			h_menu.Hint = TableMess.Table["HintMenu"];

			// Allocate Menus
			if (DefaultMenu != null) {
				// The menu glyph is useful only when a menu callback exists.
				MenuBankName.Visible = true;
			} else {
				MenuBankName.Visible = false;
			}//if

		}//FormCashierPayAmount_Load

		/// <summary>
		/// Validating
		/// </summary>
		//---------------------------------------------------------------------
		private void FormCashierPayAmount_FormClosing(object sender, FormClosingEventArgs e) {

			// Remove Hint Popup.
			h_menu.Popup.DisplayOff();

			// Validate
			if (DialogResult == DialogResult.OK) {

				// Force Amount to Re-evaluate.
				Amount = Amount;

				// Amount must be greater than zero
				if (Amount == 0.00M) {
					// The checks run in a fixed order and only the first failure is reported:
					// amount, method, bank name, routing, account, check number, card, promotion
					// number, then signature. Each failure cancels the close and, where there is
					// one, focuses the field to fix. The amount was re-clamped just above, so a
					// value clamped to zero also fails here.
					string h = TableMess.Table["ErrHeading"];
					string m = TableMess.Table["ErrAmount"];
					MyMessageBox.Show(this, m, h, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, FontScale, LangDocument.Document.DocumentElement);
					TextAmount.Focus();
					e.Cancel = true;
				} else if (TheMethod == -1) {
					// -1 means no method is checked, which CanX = false can cause by unchecking
					// the selected button.
					string h = TableMess.Table["ErrHeading"];
					string m = TableMess.Table["ErrMethod"];
					MyMessageBox.Show(this, m, h, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, FontScale, LangDocument.Document.DocumentElement);
					e.Cancel = true;
				} else if ((PanelBank.Enabled) && (TextBankName.Text.Trim().Length == 0)) {
					// The bank fields are required only while the bank panel is enabled, that is,
					// for check or automatic debit; whitespace-only text counts as empty.
					string h = TableMess.Table["ErrHeading"];
					string m = TableMess.Table["ErrBankName"];
					MyMessageBox.Show(this, m, h, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, FontScale, LangDocument.Document.DocumentElement);
					TextBankName.Focus();
					e.Cancel = true;
				} else if ((PanelBank.Enabled) && (TextBankRouting.Text.Trim().Length == 0)) {
					string h = TableMess.Table["ErrHeading"];
					string m = TableMess.Table["ErrBankRouting"];
					MyMessageBox.Show(this, m, h, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, FontScale, LangDocument.Document.DocumentElement);
					TextBankRouting.Focus();
					e.Cancel = true;
				} else if ((PanelBank.Enabled) && (TextAccountNumber.Text.Trim().Length == 0)) {
					string h = TableMess.Table["ErrHeading"];
					string m = TableMess.Table["ErrAccountNumber"];
					MyMessageBox.Show(this, m, h, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, FontScale, LangDocument.Document.DocumentElement);
					TextAccountNumber.Focus();
					e.Cancel = true;
				} else if ((PanelCheck.Enabled) && (TextCheckNumber.Text.Trim().Length == 0)) {
					string h = TableMess.Table["ErrHeading"];
					string m = TableMess.Table["ErrCheckNumber"];
					MyMessageBox.Show(this, m, h, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, FontScale, LangDocument.Document.DocumentElement);
					TextCheckNumber.Focus();
					e.Cancel = true;
				} else if ((PanelCard.Enabled) && (CardType.Length == 0)) {
					string h = TableMess.Table["ErrHeading"];
					string m = TableMess.Table["ErrCreditCard"];
					MyMessageBox.Show(this, m, h, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, FontScale, LangDocument.Document.DocumentElement);
					PushCard.Focus();
					e.Cancel = true;
				} else if ((PanelLottery.Enabled) && (TestLotteryNumber(TextLotteryNumber.Text.Trim()))) {
					// TestLotteryNumber returns true for a bad number, so this branch fires when
					// the promotion is on and the text is not exactly four digits.
					string h = TableMess.Table["ErrHeading"];
					string m = TableMess.Table["ErrLotteryNumber"];
					MyMessageBox.Show(this, m, h, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, FontScale, LangDocument.Document.DocumentElement);
					TextLotteryNumber.Focus();
					e.Cancel = true;
				} else if (!SignatureAgent.Signed) {
					// A signature is required for every OK close, whatever the method.
					string h = TableMess.Table["ErrHeading"];
					string m = TableMess.Table["ErrSignature"];
					MyMessageBox.Show(this, m, h, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, FontScale, LangDocument.Document.DocumentElement);
					e.Cancel = true;
				}//if
			}//if

			// Save settings only when the input is valid.
			if (!e.Cancel) {
				// Settings are saved on every close that is not cancelled, including a Cancel
				// button close, which skips validation.
				Init.FormSave(this);
				Init.FileSave(IName);
			}//if

		}//FormCashierPayAmount_FormClosing

		/// <summary>
		/// Amount Leave
		/// </summary>
		//---------------------------------------------------------------------
		private void TextAmount_Leave(object sender, EventArgs e) {
			// Re-apply range and formatting.
			Amount = Amount;
		}//TextAmount_Leave

		/// <summary>
		/// Cash
		/// </summary>
		//---------------------------------------------------------------------
		private void RadioMethodCash_CheckedChanged(object sender, EventArgs e) {
			// Each radio handler acts only on the button that became checked; the one being
			// unchecked also fires but is ignored, so ResolveMethod runs once per change.
			if (RadioMethodCash.Checked) {
				ResolveMethod();
			}//if
		}//RadioMethodCash_CheckedChanged

		/// <summary>
		/// Check
		/// </summary>
		//---------------------------------------------------------------------
		private void RadioMethodCheck_CheckedChanged(object sender, EventArgs e) {
			if (RadioMethodCheck.Checked) {
				ResolveMethod();
			}//if
		}//RadioMethodCheck_CheckedChanged

		/// <summary>
		/// Automatic Debit
		/// </summary>
		//---------------------------------------------------------------------
		private void RadioMethodDebit_CheckedChanged(object sender, EventArgs e) {
			if (RadioMethodAuto.Checked) {
				ResolveMethod();
			}//if
		}//RadioMethodDebit_CheckedChanged

		/// <summary>
		/// Credit Card
		/// </summary>
		//---------------------------------------------------------------------
		private void RadioMethodCredit_CheckedChanged(object sender, EventArgs e) {
			if (RadioMethodCard.Checked) {
				ResolveMethod();
			}//if
		}//RadioMethodCredit_CheckedChanged

		/// <summary>
		/// Bank Menu
		/// </summary>
		//---------------------------------------------------------------------
		private void MenuBankName_Click(object sender, EventArgs e) {
			// Lets the callback fill TextBankName, passing "BankName" as the kind of entry wanted.
			if (DefaultMenu != null) {
				DefaultMenu(TextBankName, "BankName");
			}//if
		}//MenuBankName_Click

		/// <summary>
		/// Push Card
		/// </summary>
		//---------------------------------------------------------------------
		private void PushCard_Click(object sender, EventArgs e) {
			// Set up a default list of card types.
			ArrayList t = new ArrayList();
			// Create Form
			FormCreditCard f = new FormCreditCard(FontScale, LocaleForm, TheStates, t);
			// Pulls the card dialog's localized text from this form's language document, which
			// registered FormCreditCard in the constructor.
			LangManager.PullControl(LangDocument.Document.DocumentElement, f);

			// Initialize
			f.Init.Parent = Init;
			// Chains the child's menu requests through SubDefaultMenu only when this form has a
			// callback.
			if (DefaultMenu != null) {
				f.DefaultMenu += SubDefaultMenu;
			}//if

			// Default Values
			f.CardType = card_type;
			// Seeds the dialog with the current card fields, which are empty after ResolveMethod
			// has just enabled the card panel.
			f.TextCardNumber.Text = card_number;
			f.DateExpire = date_expire;
			f.TextCardName.Text = card_name;
			f.TextCardSecurity.Text = card_security;
			f.DataCardholder = data_cardholder;

			// Run
			if (f.ShowDialog(this) == DialogResult.OK) {
				// The fields are copied back only on OK; a cancelled dialog leaves the earlier
				// card details unchanged.
				this.card_type = f.CardType;
				this.card_number = f.TextCardNumber.Text;
				this.date_expire = f.DateExpire;
				this.card_name = f.TextCardName.Text;
				this.card_security = f.TextCardSecurity.Text;
				this.data_cardholder = f.DataCardholder;
			}//if
			// Disposed on both paths, after the values have been read.
			f.Dispose();
		}//PushCard_Click

		/// <summary>
		/// Has Lottery Changed
		/// </summary>
		//---------------------------------------------------------------------
		private void CheckLottery_CheckedChanged(object sender, EventArgs e) {
			// Keeps the lottery panel in step with the box whether the user or the HasLottery
			// setter changed it.
			ResolveLottery();
		}//CheckLottery_CheckedChanged

		/// <summary>
		/// Random Quick Pick
		/// </summary>
		//---------------------------------------------------------------------
		private void PushLotteryPick_Click(object sender, EventArgs e) {
			Random r = new Random();
			// Upper bound is exclusive, so this yields 0 to 9999.
			int i = r.Next(0, 10000);
			// Zero-padded to four places, so 42 becomes "0042" and always passes
			// TestLotteryNumber.
			TextLotteryNumber.Text = i.ToString().PadLeft(4, '0');
		}//PushLotteryPick_Click

		/// <summary>
		/// Signature On
		/// </summary>
		//---------------------------------------------------------------------
		private Bitmap SigCashier_SignatureOn(object sender) {
			// Called by the signature control when signing starts; returns the captured bitmap, or
			// null when the signature form cannot open or is cancelled.
			Bitmap answer = null;
			CtrlSignature sig = (CtrlSignature)sender;

			// Obtain Signature
			FormSignature f = new FormSignature();
			LangManager.PullControl(LangDocument.Document.DocumentElement, f);
			f.Init.Parent = this.Init;
			f.Ratio = sig.Ratio;
			f.Base = sig.Base;
			// Ratio and Base are copied from the control so the captured image fits the box it
			// will be shown in.
			if (f.CanOpen(this)) {
				if (f.ShowDialog(this) == DialogResult.OK) {
					answer = f.Signature;
				}//if
			}//if
			f.Dispose();

			// Returns null unless the signature form closed with OK.
			return answer;
		}//SigCashier_SignatureOn

		/// <summary>
		/// Signature Off
		/// </summary>
		//---------------------------------------------------------------------
		private bool SigCashier_SignatureOff(object sender) {
			// Called by the signature control when a signature would be removed; returns true only
			// if the user answers Yes.
			bool answer = false;

			string head = TableMess.Table["AskHeading"];
			string mess = TableMess.Table["AskSignature"];
			if (MyMessageBox.Show(this, mess, head, MessageBoxButtons.YesNo, MessageBoxIcon.Question, FontScale, LangDocument.Document.DocumentElement) == DialogResult.Yes) {
				answer = true;
			}//if
			return answer;
		}//SigCashier_SignatureOff

		/// <summary>
		/// Resolve Method
		/// </summary>
		//---------------------------------------------------------------------
		private void ResolveMethod() {
			// Maps the method to panels: cash uses none, check uses bank and check, automatic
			// debit uses bank only, card uses card; -1 falls through and disables all three.
			bool bank = false;
			bool check = false;
			bool card = false;

			// Determine Method
			switch (TheMethod) {
			case 0:
				break;
			case 1:
				bank = true;
				check = true;
				break;
			case 2:
				bank = true;
				break;
			case 3:
				card = true;
				break;
			}//switch

			// Enable/Disable/Clear Control Panels
			if (bank) {
				// Enabling keeps whatever the panel already holds; only disabling clears data.
				PanelBank.Enabled = true;
			} else {
				TextBankName.Text = string.Empty;
				TextBankRouting.Text = string.Empty;
				TextAccountNumber.Text = string.Empty;
				PanelBank.Enabled = false;
			}//if
			// The check number is cleared and locked for every method except check.
			if (check) {
				PanelCheck.Enabled = true;
			} else {
				TextCheckNumber.Text = string.Empty;
				PanelCheck.Enabled = false;
			}//if
			if (card) {
				PanelCard.Enabled = true;
			} else {
				// Card data is reset to empty strings, today's date and an empty packet, so
				// CardType.Length is zero and OK demands a card until FormCreditCard returns one.
				this.card_type = string.Empty;
				this.card_number = string.Empty;
				this.date_expire = DateTime.Today;
				this.card_name = string.Empty;
				this.card_security = string.Empty;
				this.data_cardholder = new Packet();
				PanelCard.Enabled = false;
			}//if
			
		}//ResolveMethod

		/// <summary>
		/// Resolve Lottery
		/// </summary>
		//---------------------------------------------------------------------
		private void ResolveLottery() {
			// Turning the promotion off also clears the number, so an old value cannot be read
			// back through LotteryNumber.
			if (HasLottery) {
				PanelLottery.Enabled = true;
			} else {
				TextLotteryNumber.Text = string.Empty;
				PanelLottery.Enabled = false;
			}//if
		}//ResolveLottery

		/// <summary>
		/// Test Lottery Number
		/// </summary>
		//---------------------------------------------------------------------
		private bool TestLotteryNumber(string n) {
			// Returns true when the text is bad, so callers treat true as an error.
			bool bad = false;
			try {
				// Test Length
				int x = n.Length;
				// The length and digit checks throw to reach the catch, which sets the result; for
				// example "123" fails on length and "12a4" on the third character, while "0042"
				// returns false.
				if (x != 4) { throw new Exception("Invalid Length."); }//if
				// Test Digit
				for (int i = 0; i < x; ++i) {
					if (!Char.IsDigit(n[i])) { throw new Exception("Invalid Digit."); }//if
				}//for
			} catch {
				// Any exception, including the NullReferenceException from a null string, marks
				// the number as bad.
				bad = true;
			}//try
			return bad;
		}//TestLotteryNumber

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		//---------------------------------------------------------------------
		protected override void Dispose(bool disposing) {
			// Disposes designer components only on an explicit Dispose, not when called from a
			// finalizer.
			if (disposing && (components != null)) {
				components.Dispose();
			}//if
			base.Dispose(disposing);
		}//Dispose

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCashierPayAmount));
			this.TableMess = new Library.CtrlStringTable();
			this.PushCancel = new System.Windows.Forms.Button();
			this.PushOK = new System.Windows.Forms.Button();
			this.LangDocument = new Library.CtrlLangDocument();
			this.SignatureAgent = new Library.CtrlSignature();
			this.TextNumber = new System.Windows.Forms.Label();
			this.LabelNumber = new System.Windows.Forms.Label();
			this.TextProduct = new System.Windows.Forms.Label();
			this.LabelProduct = new System.Windows.Forms.Label();
			this.TextClientName = new System.Windows.Forms.Label();
			this.LabelClientName = new System.Windows.Forms.Label();
			this.TextCurrencyName = new System.Windows.Forms.Label();
			this.LabelCurrencyName = new System.Windows.Forms.Label();
			this.LabelAmount = new System.Windows.Forms.Label();
			this.TextAmount = new System.Windows.Forms.TextBox();
			this.TextAmountText = new System.Windows.Forms.Label();
			this.PanelCheck = new System.Windows.Forms.Panel();
			this.TextCheckNumber = new System.Windows.Forms.TextBox();
			this.LabelCheckNumber = new System.Windows.Forms.Label();
			this.PanelCard = new System.Windows.Forms.Panel();
			this.PushCard = new System.Windows.Forms.Button();
			this.PanelBank = new System.Windows.Forms.Panel();
			this.MenuBankName = new System.Windows.Forms.Label();
			this.TextAccountNumber = new System.Windows.Forms.TextBox();
			this.LabelAccountNumber = new System.Windows.Forms.Label();
			this.TextBankRouting = new System.Windows.Forms.TextBox();
			this.LabelBankRouting = new System.Windows.Forms.Label();
			this.TextBankName = new System.Windows.Forms.TextBox();
			this.LabelBankName = new System.Windows.Forms.Label();
			this.RadioMethodCash = new System.Windows.Forms.RadioButton();
			this.RadioMethodCheck = new System.Windows.Forms.RadioButton();
			this.RadioMethodAuto = new System.Windows.Forms.RadioButton();
			this.RadioMethodCard = new System.Windows.Forms.RadioButton();
			this.TextAgentAgency = new System.Windows.Forms.Label();
			this.LabelAgentAgency = new System.Windows.Forms.Label();
			this.TextAgentName = new System.Windows.Forms.Label();
			this.LabelAgentName = new System.Windows.Forms.Label();
			this.CheckLottery = new System.Windows.Forms.CheckBox();
			this.PanelLottery = new System.Windows.Forms.Panel();
			this.PushLotteryPick = new System.Windows.Forms.Button();
			this.LabelLotteryHint = new System.Windows.Forms.Label();
			this.TextLotteryNumber = new System.Windows.Forms.TextBox();
			this.LabelLotteryNumber = new System.Windows.Forms.Label();
			this.TextDescribe = new System.Windows.Forms.Label();
			this.LabelDescribe = new System.Windows.Forms.Label();
			this.PanelCheck.SuspendLayout();
			this.PanelCard.SuspendLayout();
			this.PanelBank.SuspendLayout();
			this.PanelLottery.SuspendLayout();
			this.SuspendLayout();
			// 
			// TableMess
			// 
			this.TableMess.Location = new System.Drawing.Point(8, 532);
			this.TableMess.Name = "TableMess";
			this.TableMess.Size = new System.Drawing.Size(52, 16);
			this.TableMess.TabIndex = 29;
			this.TableMess.Table = new Library.StringTable(resources.GetString("TableMess.Table"));
			this.TableMess.TabStop = false;
			this.TableMess.Visible = false;
			// 
			// PushCancel
			// 
			this.PushCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.PushCancel.Location = new System.Drawing.Point(268, 540);
			this.PushCancel.Name = "PushCancel";
			this.PushCancel.Size = new System.Drawing.Size(73, 23);
			this.PushCancel.TabIndex = 28;
			this.PushCancel.Text = "Cancel";
			// 
			// PushOK
			// 
			this.PushOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.PushOK.Location = new System.Drawing.Point(192, 540);
			this.PushOK.Name = "PushOK";
			this.PushOK.Size = new System.Drawing.Size(73, 23);
			this.PushOK.TabIndex = 27;
			this.PushOK.Text = "OK";
			// 
			// LangDocument
			// 
			this.LangDocument.Location = new System.Drawing.Point(8, 548);
			this.LangDocument.Name = "LangDocument";
			this.LangDocument.Size = new System.Drawing.Size(52, 16);
			this.LangDocument.TabIndex = 30;
			this.LangDocument.TabStop = false;
			this.LangDocument.Visible = false;
			// 
			// SignatureAgent
			// 
			this.SignatureAgent.Base = 0.65F;
			this.SignatureAgent.Border = System.Windows.Forms.BorderStyle.Fixed3D;
			this.SignatureAgent.Certify = false;
			this.SignatureAgent.Line = 0.9F;
			this.SignatureAgent.Location = new System.Drawing.Point(144, 436);
			this.SignatureAgent.Name = "SignatureAgent";
			this.SignatureAgent.Signature = null;
			this.SignatureAgent.Signed = false;
			this.SignatureAgent.Size = new System.Drawing.Size(250, 100);
			this.SignatureAgent.TabIndex = 26;
			this.SignatureAgent.Text = "Signature of Agent";
			this.SignatureAgent.SignatureOff += new Library.EventSignatureOff(this.SigCashier_SignatureOff);
			this.SignatureAgent.SignatureOn += new Library.EventSignatureOn(this.SigCashier_SignatureOn);
			// 
			// TextNumber
			// 
			this.TextNumber.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.TextNumber.Location = new System.Drawing.Point(144, 4);
			this.TextNumber.Name = "TextNumber";
			this.TextNumber.Size = new System.Drawing.Size(120, 20);
			this.TextNumber.TabIndex = 1;
			this.TextNumber.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// LabelNumber
			// 
			this.LabelNumber.Location = new System.Drawing.Point(20, 8);
			this.LabelNumber.Name = "LabelNumber";
			this.LabelNumber.Size = new System.Drawing.Size(120, 16);
			this.LabelNumber.TabIndex = 0;
			this.LabelNumber.Text = "Policy Number";
			// 
			// TextProduct
			// 
			this.TextProduct.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.TextProduct.Location = new System.Drawing.Point(144, 28);
			this.TextProduct.Name = "TextProduct";
			this.TextProduct.Size = new System.Drawing.Size(240, 20);
			this.TextProduct.TabIndex = 3;
			this.TextProduct.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// LabelProduct
			// 
			this.LabelProduct.Location = new System.Drawing.Point(20, 32);
			this.LabelProduct.Name = "LabelProduct";
			this.LabelProduct.Size = new System.Drawing.Size(120, 16);
			this.LabelProduct.TabIndex = 2;
			this.LabelProduct.Text = "Product";
			// 
			// TextClientName
			// 
			this.TextClientName.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.TextClientName.Location = new System.Drawing.Point(144, 52);
			this.TextClientName.Name = "TextClientName";
			this.TextClientName.Size = new System.Drawing.Size(240, 20);
			this.TextClientName.TabIndex = 5;
			this.TextClientName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// LabelClientName
			// 
			this.LabelClientName.Location = new System.Drawing.Point(20, 56);
			this.LabelClientName.Name = "LabelClientName";
			this.LabelClientName.Size = new System.Drawing.Size(120, 16);
			this.LabelClientName.TabIndex = 4;
			this.LabelClientName.Text = "Client";
			// 
			// TextCurrencyName
			// 
			this.TextCurrencyName.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.TextCurrencyName.Location = new System.Drawing.Point(144, 116);
			this.TextCurrencyName.Name = "TextCurrencyName";
			this.TextCurrencyName.Size = new System.Drawing.Size(88, 20);
			this.TextCurrencyName.TabIndex = 9;
			this.TextCurrencyName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// LabelCurrencyName
			// 
			this.LabelCurrencyName.Location = new System.Drawing.Point(20, 120);
			this.LabelCurrencyName.Name = "LabelCurrencyName";
			this.LabelCurrencyName.Size = new System.Drawing.Size(120, 16);
			this.LabelCurrencyName.TabIndex = 8;
			this.LabelCurrencyName.Text = "Currency";
			// 
			// LabelAmount
			// 
			this.LabelAmount.Location = new System.Drawing.Point(20, 144);
			this.LabelAmount.Name = "LabelAmount";
			this.LabelAmount.Size = new System.Drawing.Size(120, 16);
			this.LabelAmount.TabIndex = 10;
			this.LabelAmount.Text = "Amount";
			// 
			// TextAmount
			// 
			this.TextAmount.Location = new System.Drawing.Point(144, 140);
			this.TextAmount.Name = "TextAmount";
			this.TextAmount.Size = new System.Drawing.Size(88, 20);
			this.TextAmount.TabIndex = 11;
			this.TextAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.TextAmount.Leave += new System.EventHandler(this.TextAmount_Leave);
			// 
			// TextAmountText
			// 
			this.TextAmountText.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.TextAmountText.Location = new System.Drawing.Point(144, 164);
			this.TextAmountText.Name = "TextAmountText";
			this.TextAmountText.Size = new System.Drawing.Size(380, 20);
			this.TextAmountText.TabIndex = 12;
			this.TextAmountText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// PanelCheck
			// 
			this.PanelCheck.Controls.Add(this.TextCheckNumber);
			this.PanelCheck.Controls.Add(this.LabelCheckNumber);
			this.PanelCheck.Location = new System.Drawing.Point(144, 268);
			this.PanelCheck.Name = "PanelCheck";
			this.PanelCheck.Size = new System.Drawing.Size(384, 24);
			this.PanelCheck.TabIndex = 18;
			// 
			// TextCheckNumber
			// 
			this.TextCheckNumber.Location = new System.Drawing.Point(124, 0);
			this.TextCheckNumber.MaxLength = 10;
			this.TextCheckNumber.Name = "TextCheckNumber";
			this.TextCheckNumber.Size = new System.Drawing.Size(72, 20);
			this.TextCheckNumber.TabIndex = 1;
			// 
			// LabelCheckNumber
			// 
			this.LabelCheckNumber.Location = new System.Drawing.Point(0, 4);
			this.LabelCheckNumber.Name = "LabelCheckNumber";
			this.LabelCheckNumber.Size = new System.Drawing.Size(120, 16);
			this.LabelCheckNumber.TabIndex = 0;
			this.LabelCheckNumber.Text = "Check Number";
			// 
			// PanelCard
			// 
			this.PanelCard.Controls.Add(this.PushCard);
			this.PanelCard.Location = new System.Drawing.Point(144, 292);
			this.PanelCard.Name = "PanelCard";
			this.PanelCard.Size = new System.Drawing.Size(384, 24);
			this.PanelCard.TabIndex = 19;
			// 
			// PushCard
			// 
			this.PushCard.Location = new System.Drawing.Point(0, 0);
			this.PushCard.Name = "PushCard";
			this.PushCard.Size = new System.Drawing.Size(92, 23);
			this.PushCard.TabIndex = 0;
			this.PushCard.Text = "Credit Card";
			this.PushCard.UseVisualStyleBackColor = true;
			this.PushCard.Click += new System.EventHandler(this.PushCard_Click);
			// 
			// PanelBank
			// 
			this.PanelBank.Controls.Add(this.MenuBankName);
			this.PanelBank.Controls.Add(this.TextAccountNumber);
			this.PanelBank.Controls.Add(this.LabelAccountNumber);
			this.PanelBank.Controls.Add(this.TextBankRouting);
			this.PanelBank.Controls.Add(this.LabelBankRouting);
			this.PanelBank.Controls.Add(this.TextBankName);
			this.PanelBank.Controls.Add(this.LabelBankName);
			this.PanelBank.Location = new System.Drawing.Point(144, 196);
			this.PanelBank.Name = "PanelBank";
			this.PanelBank.Size = new System.Drawing.Size(384, 72);
			this.PanelBank.TabIndex = 17;
			// 
			// MenuBankName
			// 
			this.MenuBankName.Cursor = System.Windows.Forms.Cursors.Hand;
			this.MenuBankName.Location = new System.Drawing.Point(368, 0);
			this.MenuBankName.Name = "MenuBankName";
			this.MenuBankName.Size = new System.Drawing.Size(12, 20);
			this.MenuBankName.TabIndex = 2;
			this.MenuBankName.Click += new System.EventHandler(this.MenuBankName_Click);
			// 
			// TextAccountNumber
			// 
			this.TextAccountNumber.Location = new System.Drawing.Point(124, 48);
			this.TextAccountNumber.MaxLength = 20;
			this.TextAccountNumber.Name = "TextAccountNumber";
			this.TextAccountNumber.Size = new System.Drawing.Size(140, 20);
			this.TextAccountNumber.TabIndex = 6;
			// 
			// LabelAccountNumber
			// 
			this.LabelAccountNumber.Location = new System.Drawing.Point(0, 52);
			this.LabelAccountNumber.Name = "LabelAccountNumber";
			this.LabelAccountNumber.Size = new System.Drawing.Size(120, 16);
			this.LabelAccountNumber.TabIndex = 5;
			this.LabelAccountNumber.Text = "Account Number";
			// 
			// TextBankRouting
			// 
			this.TextBankRouting.Location = new System.Drawing.Point(124, 24);
			this.TextBankRouting.MaxLength = 20;
			this.TextBankRouting.Name = "TextBankRouting";
			this.TextBankRouting.Size = new System.Drawing.Size(140, 20);
			this.TextBankRouting.TabIndex = 4;
			// 
			// LabelBankRouting
			// 
			this.LabelBankRouting.Location = new System.Drawing.Point(0, 28);
			this.LabelBankRouting.Name = "LabelBankRouting";
			this.LabelBankRouting.Size = new System.Drawing.Size(120, 16);
			this.LabelBankRouting.TabIndex = 3;
			this.LabelBankRouting.Text = "Bank Routing";
			// 
			// TextBankName
			// 
			this.TextBankName.Location = new System.Drawing.Point(124, 0);
			this.TextBankName.MaxLength = 40;
			this.TextBankName.Name = "TextBankName";
			this.TextBankName.Size = new System.Drawing.Size(240, 20);
			this.TextBankName.TabIndex = 1;
			// 
			// LabelBankName
			// 
			this.LabelBankName.Location = new System.Drawing.Point(0, 4);
			this.LabelBankName.Name = "LabelBankName";
			this.LabelBankName.Size = new System.Drawing.Size(120, 16);
			this.LabelBankName.TabIndex = 0;
			this.LabelBankName.Text = "Bank Name";
			// 
			// RadioMethodCash
			// 
			this.RadioMethodCash.Location = new System.Drawing.Point(4, 200);
			this.RadioMethodCash.Name = "RadioMethodCash";
			this.RadioMethodCash.Size = new System.Drawing.Size(136, 20);
			this.RadioMethodCash.TabIndex = 13;
			this.RadioMethodCash.TabStop = true;
			this.RadioMethodCash.Text = "Cash";
			this.RadioMethodCash.UseVisualStyleBackColor = true;
			this.RadioMethodCash.CheckedChanged += new System.EventHandler(this.RadioMethodCash_CheckedChanged);
			// 
			// RadioMethodCheck
			// 
			this.RadioMethodCheck.Location = new System.Drawing.Point(4, 220);
			this.RadioMethodCheck.Name = "RadioMethodCheck";
			this.RadioMethodCheck.Size = new System.Drawing.Size(136, 20);
			this.RadioMethodCheck.TabIndex = 14;
			this.RadioMethodCheck.TabStop = true;
			this.RadioMethodCheck.Text = "Check";
			this.RadioMethodCheck.UseVisualStyleBackColor = true;
			this.RadioMethodCheck.CheckedChanged += new System.EventHandler(this.RadioMethodCheck_CheckedChanged);
			// 
			// RadioMethodAuto
			// 
			this.RadioMethodAuto.Location = new System.Drawing.Point(4, 240);
			this.RadioMethodAuto.Name = "RadioMethodAuto";
			this.RadioMethodAuto.Size = new System.Drawing.Size(136, 20);
			this.RadioMethodAuto.TabIndex = 15;
			this.RadioMethodAuto.TabStop = true;
			this.RadioMethodAuto.Text = "Automatic Debit";
			this.RadioMethodAuto.UseVisualStyleBackColor = true;
			this.RadioMethodAuto.CheckedChanged += new System.EventHandler(this.RadioMethodDebit_CheckedChanged);
			// 
			// RadioMethodCard
			// 
			this.RadioMethodCard.Location = new System.Drawing.Point(4, 260);
			this.RadioMethodCard.Name = "RadioMethodCard";
			this.RadioMethodCard.Size = new System.Drawing.Size(136, 20);
			this.RadioMethodCard.TabIndex = 16;
			this.RadioMethodCard.TabStop = true;
			this.RadioMethodCard.Text = "Credit Card";
			this.RadioMethodCard.UseVisualStyleBackColor = true;
			this.RadioMethodCard.CheckedChanged += new System.EventHandler(this.RadioMethodCredit_CheckedChanged);
			// 
			// TextAgentAgency
			// 
			this.TextAgentAgency.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.TextAgentAgency.Location = new System.Drawing.Point(144, 388);
			this.TextAgentAgency.Name = "TextAgentAgency";
			this.TextAgentAgency.Size = new System.Drawing.Size(240, 20);
			this.TextAgentAgency.TabIndex = 23;
			this.TextAgentAgency.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// LabelAgentAgency
			// 
			this.LabelAgentAgency.Location = new System.Drawing.Point(20, 392);
			this.LabelAgentAgency.Name = "LabelAgentAgency";
			this.LabelAgentAgency.Size = new System.Drawing.Size(120, 16);
			this.LabelAgentAgency.TabIndex = 22;
			this.LabelAgentAgency.Text = "Agency";
			// 
			// TextAgentName
			// 
			this.TextAgentName.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.TextAgentName.Location = new System.Drawing.Point(144, 412);
			this.TextAgentName.Name = "TextAgentName";
			this.TextAgentName.Size = new System.Drawing.Size(240, 20);
			this.TextAgentName.TabIndex = 25;
			this.TextAgentName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// LabelAgentName
			// 
			this.LabelAgentName.Location = new System.Drawing.Point(20, 416);
			this.LabelAgentName.Name = "LabelAgentName";
			this.LabelAgentName.Size = new System.Drawing.Size(120, 16);
			this.LabelAgentName.TabIndex = 24;
			this.LabelAgentName.Text = "Agent";
			// 
			// CheckLottery
			// 
			this.CheckLottery.Location = new System.Drawing.Point(4, 328);
			this.CheckLottery.Name = "CheckLottery";
			this.CheckLottery.Size = new System.Drawing.Size(136, 24);
			this.CheckLottery.TabIndex = 20;
			this.CheckLottery.Text = "Promotion";
			this.CheckLottery.UseVisualStyleBackColor = true;
			this.CheckLottery.CheckedChanged += new System.EventHandler(this.CheckLottery_CheckedChanged);
			// 
			// PanelLottery
			// 
			this.PanelLottery.Controls.Add(this.PushLotteryPick);
			this.PanelLottery.Controls.Add(this.LabelLotteryHint);
			this.PanelLottery.Controls.Add(this.TextLotteryNumber);
			this.PanelLottery.Controls.Add(this.LabelLotteryNumber);
			this.PanelLottery.Location = new System.Drawing.Point(144, 328);
			this.PanelLottery.Name = "PanelLottery";
			this.PanelLottery.Size = new System.Drawing.Size(384, 48);
			this.PanelLottery.TabIndex = 21;
			// 
			// PushLotteryPick
			// 
			this.PushLotteryPick.Location = new System.Drawing.Point(116, 24);
			this.PushLotteryPick.Name = "PushLotteryPick";
			this.PushLotteryPick.Size = new System.Drawing.Size(92, 23);
			this.PushLotteryPick.TabIndex = 3;
			this.PushLotteryPick.Text = "Quick Pick";
			this.PushLotteryPick.UseVisualStyleBackColor = true;
			this.PushLotteryPick.Click += new System.EventHandler(this.PushLotteryPick_Click);
			// 
			// LabelLotteryHint
			// 
			this.LabelLotteryHint.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.LabelLotteryHint.Location = new System.Drawing.Point(200, 4);
			this.LabelLotteryHint.Name = "LabelLotteryHint";
			this.LabelLotteryHint.Size = new System.Drawing.Size(180, 16);
			this.LabelLotteryHint.TabIndex = 2;
			this.LabelLotteryHint.Text = "Enter four numeric digits";
			// 
			// TextLotteryNumber
			// 
			this.TextLotteryNumber.Location = new System.Drawing.Point(124, 0);
			this.TextLotteryNumber.Name = "TextLotteryNumber";
			this.TextLotteryNumber.Size = new System.Drawing.Size(72, 20);
			this.TextLotteryNumber.TabIndex = 1;
			// 
			// LabelLotteryNumber
			// 
			this.LabelLotteryNumber.Location = new System.Drawing.Point(0, 4);
			this.LabelLotteryNumber.Name = "LabelLotteryNumber";
			this.LabelLotteryNumber.Size = new System.Drawing.Size(120, 16);
			this.LabelLotteryNumber.TabIndex = 0;
			this.LabelLotteryNumber.Text = "Number";
			// 
			// TextDescribe
			// 
			this.TextDescribe.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.TextDescribe.Location = new System.Drawing.Point(144, 84);
			this.TextDescribe.Name = "TextDescribe";
			this.TextDescribe.Size = new System.Drawing.Size(300, 20);
			this.TextDescribe.TabIndex = 7;
			this.TextDescribe.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// LabelDescribe
			// 
			this.LabelDescribe.Location = new System.Drawing.Point(20, 88);
			this.LabelDescribe.Name = "LabelDescribe";
			this.LabelDescribe.Size = new System.Drawing.Size(120, 16);
			this.LabelDescribe.TabIndex = 6;
			this.LabelDescribe.Text = "Description";
			// 
			// FormCashierPayAmount
			// 
			this.AcceptButton = this.PushOK;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.PushCancel;
			this.ClientSize = new System.Drawing.Size(530, 568);
			this.ControlBox = false;
			this.Controls.Add(this.TextDescribe);
			this.Controls.Add(this.LabelDescribe);
			this.Controls.Add(this.PanelLottery);
			this.Controls.Add(this.CheckLottery);
			this.Controls.Add(this.TextAgentName);
			this.Controls.Add(this.LabelAgentName);
			this.Controls.Add(this.TextAgentAgency);
			this.Controls.Add(this.LabelAgentAgency);
			this.Controls.Add(this.RadioMethodCard);
			this.Controls.Add(this.RadioMethodAuto);
			this.Controls.Add(this.RadioMethodCheck);
			this.Controls.Add(this.RadioMethodCash);
			this.Controls.Add(this.PanelCheck);
			this.Controls.Add(this.PanelCard);
			this.Controls.Add(this.PanelBank);
			this.Controls.Add(this.TextAmountText);
			this.Controls.Add(this.TextAmount);
			this.Controls.Add(this.LabelAmount);
			this.Controls.Add(this.TextCurrencyName);
			this.Controls.Add(this.LabelCurrencyName);
			this.Controls.Add(this.TextClientName);
			this.Controls.Add(this.LabelClientName);
			this.Controls.Add(this.TextProduct);
			this.Controls.Add(this.LabelProduct);
			this.Controls.Add(this.TextNumber);
			this.Controls.Add(this.LabelNumber);
			this.Controls.Add(this.SignatureAgent);
			this.Controls.Add(this.TableMess);
			this.Controls.Add(this.PushCancel);
			this.Controls.Add(this.PushOK);
			this.Controls.Add(this.LangDocument);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormCashierPayAmount";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Payment";
			this.Load += new System.EventHandler(this.FormCashierPayAmount_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormCashierPayAmount_FormClosing);
			this.PanelCheck.ResumeLayout(false);
			this.PanelCheck.PerformLayout();
			this.PanelCard.ResumeLayout(false);
			this.PanelBank.ResumeLayout(false);
			this.PanelBank.PerformLayout();
			this.PanelLottery.ResumeLayout(false);
			this.PanelLottery.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

	}//FormCashierPayAmount
}//Namespace
