/*
 * Tests the cashier payment dialog as a host uses it: Pay builds and opens the form inside Ui.Run,
 * answers each message box itself and hands every other form that opens, whether the payment form
 * or the signature and card dialogs, to the test's user action, queued on that form's loop. Each
 * test then compares the collected message texts, in order, with the refusals expected, and reads
 * what the form kept.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DataNetCommon;
using Library;
using MelmeVex;
using Xunit;

namespace Tests.MelmeVex
{
	/// <summary>
	/// The cashier's payment dialog as a host opens it for a policy and a cashier fills it in:
	/// cash, cheque or card, the agent's signature, and the refusals of OK.
	/// </summary>
	public class DialogPayTests : Dialogs
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so these hold only the current test's form and
		/// outcome, set inside Ui.Run.
		/// </summary>
		private FormCashierPayAmount form;
		private DialogResult result;

		/// <summary>
		/// Opens the dialog for a policy (amounts from 10 to 1234.50), after host has set it up;
		/// user drives each other form that opens, from the form's own message loop (a message box
		/// is answered Yes, or OK). Gives the texts of the message boxes shown.
		/// </summary>
		private List<string> Pay(Action<FormCashierPayAmount> host, Action<Form> user)
		{
			Ui ui = new Ui(f =>
			{
				// A box that offers Yes gets Yes, so a question such as removing the signature is
				// accepted; any other is dismissed with OK.
				if (f is FormMessageBox) return Find<Button>(f, "PushYes").Visible ? DialogResult.Yes : DialogResult.OK;
				// Returning None leaves the form open; the queued user action runs once its loop
				// starts and must close it itself.
				f.BeginInvoke(user, f);
				return DialogResult.None;
			});
			ui.Run(() =>
			{
				StateList states = new StateList();
				states.States.Add(new StateItem("NY", "New York"));
				form = new FormCashierPayAmount(false, 1F, 0, states, new CultureInfo("en-US").NumberFormat, "en");
				form.PolicyNumber = "P-1001";
				form.ClientName = "Ann Smith";
				form.CurrencyCode = "USD";
				form.AmountMin = 10M;
				form.AmountMax = 1234.5M;
				form.Amount = 125M;
				host(form);
				result = form.ShowDialog();
			});
			List<string> seen = ui.Seen.FindAll(s => s.StartsWith("FormMessageBox: "));
			// Seen entries read "FormMessageBox:  | text | buttons", so the second piece after
			// splitting on " | " is the text alone.
			return seen.ConvertAll(s => s.Split(new string[] { " | " }, StringSplitOptions.None)[1]);
		}

		[Fact]
		public void CashIsKeptWithinTheLimitsAndSignedThroughTheSignatureDialog()
		{
			string low = null;
			bool[] offered = new bool[2];
			List<string> seen = Pay(f => { }, f =>
			{
				if (f is FormSignature)
				{
					Control pad = Find<Control>(f, "PadSign");
					offered[0] = Find<Button>(f, "PushOK").Enabled;
					// The empty pad leaves OK disabled; this stroke from (20,30) to (120,10)
					// enables it.
					Raise(pad, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 20, 30, 0));
					Raise(pad, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 120, 10, 0));
					Raise(pad, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 120, 10, 0));
					offered[1] = Find<Button>(f, "PushOK").Enabled;
					Click(f, "PushOK");
					return;
				}
				CtrlSignature box = Find<CtrlSignature>(f, "SignatureAgent");
				Find<TextBox>(f, "TextAmount").Text = "3";
				Click(f, "PushOK");
				// 3 is below AmountMin 10; by the time this refused OK returns the amount has been
				// raised to 10, as AmountText shows.
				low = form.AmountText;
				// The first click opens the signature dialog and returns once it closes; the
				// second asks to remove the signature, answered Yes.
				Raise(box, "OnClick", EventArgs.Empty);
				Raise(box, "OnClick", EventArgs.Empty);
				// 99,999 is above AmountMax and ends as 1234.50; this OK is refused again for the
				// removed signature, the one after re-signing is accepted.
				Find<TextBox>(f, "TextAmount").Text = "99,999";
				Click(f, "PushOK");
				Raise(box, "OnClick", EventArgs.Empty);
				Click(f, "PushOK");
			});
			Assert.Equal(new[] { "The agent must sign", "Remove the signature?", "The agent must sign" }, seen);
			Assert.Equal("Ten and 00/100", low);
			Assert.Equal(new[] { false, true }, offered);
			Assert.Equal(DialogResult.OK, result);
			Assert.Equal(1234.5M, form.Amount);
			Assert.Equal("One Thousand Two Hundred Thirty-Four and 50/100", form.AmountText);
			Assert.Equal(0, form.TheMethod);
			Assert.NotNull(form.AgentSignature);
		}

		[Fact]
		public void ChequeIsRefusedUntilItsBankAndNumberAreGiven()
		{
			List<string> seen = Pay(f => f.AgentSignature = new Bitmap(20, 8), f =>
			{
				Find<RadioButton>(f, "RadioMethodCheck").Checked = true;
				string[] fields = { "TextBankName", "First Bank", "TextBankRouting", "021000021", "TextAccountNumber", "55-1", "TextCheckNumber", "1042" };
				// OK is pressed before each field is filled, so the four refusals come in field
				// order; the last OK, with all four given, is accepted.
				for (int i = 0; i < fields.Length; i += 2)
				{
					Click(f, "PushOK");
					Find<TextBox>(f, fields[i]).Text = fields[i + 1];
				}
				Click(f, "PushOK");
			});
			Assert.Equal(new[] { "Enter the name of the bank", "Enter the bank's routing number", "Enter the account number", "Enter the check number" }, seen);
			Assert.Equal(DialogResult.OK, result);
			Assert.Equal(1, form.TheMethod);
			Assert.Equal(125M, form.Amount);
			Assert.Equal("First Bank|021000021|55-1|1042", form.BankName + "|" + form.BankRouting + "|" + form.AccountNumber + "|" + form.CheckNumber);
		}

		[Fact]
		public void CardIsTakenThroughTheCardDialog()
		{
			int year = DateTime.Today.Year + 2;
			List<string> seen = Pay(f => f.AgentSignature = new Bitmap(20, 8), f =>
			{
				if (f is FormCreditCard)
				{
					Find<ComboBox>(f, "ComboCardType").SelectedIndex = 0;
					// The number ending 1112 fails the first OK; corrected, the year 2020 fails as
					// expired; a year two ahead is accepted.
					Find<TextBox>(f, "TextCardNumber").Text = "4111 1111 1111 1112";
					Find<TextBox>(f, "TextCardName").Text = "ANN SMITH";
					Find<TextBox>(f, "TextCardSecurity").Text = "123";
					Find<TextBox>(f, "TextNameLast").Text = "Smith";
					Find<NumericUpDown>(f, "NumberYear").Value = 2020;
					Click(f, "PushOK");
					Find<TextBox>(f, "TextCardNumber").Text = "4111 1111 1111 1111";
					Click(f, "PushOK");
					Find<NumericUpDown>(f, "NumberYear").Value = year;
					Click(f, "PushOK");
					return;
				}
				// Card chosen but not yet taken refuses OK; PushCard then opens the card dialog,
				// whose refusals follow in seen.
				Find<RadioButton>(f, "RadioMethodCard").Checked = true;
				Click(f, "PushOK");
				Click(f, "PushCard");
				Click(f, "PushOK");
			});
			Assert.Equal(new[] { "Enter the credit card", "The card number is not valid", "The card has expired" }, seen);
			Assert.Equal(DialogResult.OK, result);
			Assert.Equal(3, form.TheMethod);
			Assert.Equal("VISA|4111 1111 1111 1111|ANN SMITH|123", form.CardType + "|" + form.CardNumber + "|" + form.CardName + "|" + form.CardSecurity);
			Assert.Equal(year, form.DateExpire.Year);
			Assert.Equal("Smith", form.DataCardholder.GetString("NameLast"));
		}

		[Fact]
		public void OkIsRefusedWithoutAnAmountOrAMethodAndCancelIsNot()
		{
			List<string> seen = Pay(f =>
			{
				// With AmountMin 0, -5 is refused as not above zero; CanCash false leaves no
				// method chosen, so TheMethod stays -1.
				f.AmountMin = 0M;
				f.CanCash = false;
				f.AgentSignature = new Bitmap(20, 8);
			}, f =>
			{
				Find<TextBox>(f, "TextAmount").Text = "-5";
				Click(f, "PushOK");
				Find<TextBox>(f, "TextAmount").Text = "50";
				Click(f, "PushOK");
				Click(f, "PushCancel");
			});
			Assert.Equal(new[] { "Enter an amount greater than zero", "Choose how the payment is made" }, seen);
			Assert.Equal(DialogResult.Cancel, result);
			Assert.Equal(-1, form.TheMethod);
		}
	}
}
