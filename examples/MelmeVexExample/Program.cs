/*
 * Sets up the cashier's payment dialog for one policy, with two states and New York as the
 * default, and shows it modally. Only when it closes with OK does it print the amount, the amount
 * in words and the payment method. TheMethod is used as an index into four method names, so check
 * details are printed for 1 and card details for 3. Of the card number, only the last four
 * characters are printed, and the spaces are removed first.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using DataNetCommon;
using MelmeVex;

namespace MelmeVexExample
{
	/// <summary>
	/// Does a host's part for the cashier's payment dialog: sets it up for a policy, shows it,
	/// and prints what the cashier gave. The dialog keeps its place in FormCashierPayAmount.Init
	/// in the current folder.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Windows Forms needs the main thread in a single-threaded apartment to show the dialog.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			StateList states = new StateList();
			states.States.Add(new StateItem("NJ", "New Jersey"));
			states.States.Add(new StateItem("NY", "New York"));
			states.Default = "NY";
			FormCashierPayAmount f = new FormCashierPayAmount(false, 1F, 0, states, new CultureInfo("en-US").NumberFormat, "en");
			f.PolicyNumber = "WL-20417";
			f.Product = "Whole Life 20 Pay";
			f.ClientName = "Ann Smith";
			f.Description = "Premium due 2025-03-01";
			f.CurrencyCode = "USD";
			f.AmountMin = 1M;
			f.AmountMax = 2500M;
			f.Amount = 187.45M;
			f.CanAuto = false;
			f.AgentAgency = "North Agency";
			f.AgentName = "Bob Jones";

			DialogResult result = f.ShowDialog();
			Console.WriteLine("Result: " + result);
			// Any other result, such as Cancel, ends the program with only the result printed.
			if (result != DialogResult.OK) return;
			string[] methods = { "cash", "check", "automatic debit", "card" };
			Console.WriteLine("Amount: " + f.Amount.ToString(CultureInfo.InvariantCulture) + " " + f.CurrencyName);
			Console.WriteLine("In words: " + f.AmountText);
			// The lookup relies on TheMethod being 0 to 3.
			Console.WriteLine("Method: " + methods[f.TheMethod]);
			if (f.TheMethod == 1)
			{
				Console.WriteLine("Check " + f.CheckNumber + " on " + f.BankName + ", routing " + f.BankRouting + ", account " + f.AccountNumber);
			}
			if (f.TheMethod == 3)
			{
				// With the spaces gone, "1234 5678" becomes "12345678", and its last four
				// characters are "5678".
				string number = f.CardNumber.Replace(" ", String.Empty);
				Console.WriteLine("Card " + f.CardType + " ending " + number.Substring(number.Length - 4) + ", expires " + f.DateExpire.ToString("yyyy-MM") + ", name " + f.CardName);
			}
			// A null AgentSignature is printed as not signed.
			Console.WriteLine("Signed by the agent " + f.AgentName + ": " + (f.AgentSignature != null ? "yes" : "no"));
		}
	}
}
