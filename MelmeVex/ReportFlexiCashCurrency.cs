/*
 * Groups the Flexi Cash report rows for one currency. Each entry in list is a ReportFlexiCashUser,
 * and every total property walks that list and adds up the matching per-user total. The figures
 * are therefore recomputed on each read and are zero when the list is empty. Append is the only
 * code here that fills the list. It routes a contract to the user whose guid matches the user
 * table, or creates a new user, and it keeps the users ordered by agent name. Compare orders
 * currency groups by code, ignoring case.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Globalization;
using Library;

namespace MelmeVex {
	/// <summary>
	/// Custom Class used in Flexi Cash Report (Admin)
	/// </summary>
	public class ReportFlexiCashCurrency {
		/// <summary>
		/// Currency code this group covers; Compare sorts on it without regard to case.
		/// </summary>
		public string c_code;
		public string c_name;
		/// <summary>
		/// Number formatting for amounts in this currency; the parameterless constructor takes the
		/// current currency info instead of looking one up by code.
		/// </summary>
		public NumberFormatInfo form_info;

		/// <summary>
		/// Holds only ReportFlexiCashUser objects in ascending agent-name order; every property
		/// below casts each element to that type, so adding anything else makes the totals throw
		/// InvalidCastException.
		/// </summary>
		public ArrayList list;

		public ReportFlexiCashCurrency() {
			this.c_code = string.Empty;
			this.c_name = string.Empty;
			this.form_info = TextForm.CurrencyInfoCurrent;

			this.list = new ArrayList();
		}

		/// <summary>
		/// Name and formatting are resolved from the code once, here; assigning c_code later does
		/// not refresh them.
		/// </summary>
		public ReportFlexiCashCurrency(string currency) {
			this.c_code = currency;
			this.c_name = TextForm.GetCurrencyName(currency);
			this.form_info = TextForm.GetCurrencyInfo(currency);

			this.list = new ArrayList();
		}

		public int Count {
			get {
				return this.list.Count;
			}
		}

		/// <summary>
		/// Each total is summed fresh on every read by walking all users, each of which walks its
		/// own contracts, so repeated reads repeat the whole walk.
		/// </summary>
		public int UniversalDebitCount {
			get {
				int count = 0;
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashUser result = (ReportFlexiCashUser)this.list[scan];
					count += result.UniversalDebitCount;
				}

				return count;
			}
		}

		public decimal UniversalDebitAmount {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashUser result = (ReportFlexiCashUser)this.list[scan];
					amount += result.UniversalDebitAmount;
				}

				return amount;
			}
		}

		public int UniversalCreditCount {
			get {
				int count = 0;
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashUser result = (ReportFlexiCashUser)this.list[scan];
					count += result.UniversalCreditCount;
				}

				return count;
			}
		}

		public decimal UniversalCreditAmount {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashUser result = (ReportFlexiCashUser)this.list[scan];
					amount += result.UniversalCreditAmount;
				}

				return amount;
			}
		}

		public int SavingDebitCount {
			get {
				int count = 0;
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashUser result = (ReportFlexiCashUser)this.list[scan];
					count += result.SavingDebitCount;
				}
				
				return count;
			}
		}

		public decimal SavingDebitAmount {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashUser result = (ReportFlexiCashUser)this.list[scan];
					amount += result.SavingDebitAmount;
				}
				
				return amount;
			}
		}

		public int SavingCreditCount {
			get {
				int count = 0;
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashUser result = (ReportFlexiCashUser)this.list[scan];
					count += result.SavingCreditCount;
				}
				
				return count;
			}
		}

		public decimal SavingCreditAmount {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashUser result = (ReportFlexiCashUser)this.list[scan];
					amount += result.SavingCreditAmount;
				}
				
				return amount;
			}
		}

		public int LoanDebitCount {
			get {
				int count = 0;
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashUser result = (ReportFlexiCashUser)this.list[scan];
					count += result.LoanDebitCount;
				}
				
				return count;
			}
		}

		public decimal LoanDebitAmount {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashUser result = (ReportFlexiCashUser)this.list[scan];
					amount += result.LoanDebitAmount;
				}
				
				return amount;
			}
		}

		public int LoanCreditCount {
			get {
				int count = 0;
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashUser result = (ReportFlexiCashUser)this.list[scan];
					count += result.LoanCreditCount;
				}
				
				return count;
			}
		}

		public decimal LoanCreditAmount {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashUser result = (ReportFlexiCashUser)this.list[scan];
					amount += result.LoanCreditAmount;
				}
				
				return amount;
			}
		}

		public int TotalCount {
			get {
				int count = 0;
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashUser result = (ReportFlexiCashUser)this.list[scan];
					count += result.TotalCount;
				}

				return count;
			}
		}

		public decimal TotalAmount {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashUser result = (ReportFlexiCashUser)this.list[scan];
					amount += result.TotalAmount;
				}

				return amount;
			}
		}

		public decimal TotalFee {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashUser result = (ReportFlexiCashUser)this.list[scan];
					amount += result.TotalFee;
				}

				return amount;
			}
		}

		public decimal TotalTax {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashUser result = (ReportFlexiCashUser)this.list[scan];
					amount += result.TotalTax;
				}

				return amount;
			}
		}

		public decimal TotalStamps {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashUser result = (ReportFlexiCashUser)this.list[scan];
					amount += result.TotalStamps;
				}

				return amount;
			}
		}

		public decimal TotalPenalty {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashUser result = (ReportFlexiCashUser)this.list[scan];
					amount += result.TotalPenalty;
				}

				return amount;
			}
		}

		public decimal TotalPremium {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashUser result = (ReportFlexiCashUser)this.list[scan];
					amount += result.TotalPremium;
				}

				return amount;
			}
		}

		public decimal TotalInterestUniversal {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashUser result = (ReportFlexiCashUser)this.list[scan];
					amount += result.TotalInterestUniversal;
				}

				return amount;
			}
		}

		public decimal TotalInterestSaving {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashUser result = (ReportFlexiCashUser)this.list[scan];
					amount += result.TotalInterestSaving;
				}

				return amount;
			}
		}

		public decimal TotalInterestLoan {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashUser result = (ReportFlexiCashUser)this.list[scan];
					amount += result.TotalInterestLoan;
				}

				return amount;
			}
		}

		/// <summary>
		/// Returns negative, zero or positive like string.Compare, ignoring case, so codes that
		/// differ only in case count as equal.
		/// </summary>
		public int Compare(ReportFlexiCashCurrency that) {
			return string.Compare(this.c_code, that.c_code, true);
		}

		/// <summary>
		/// Adds one contract to the report under its owning user. The user table's guid is matched
		/// against existing users; a match receives the contract through its own Append, otherwise
		/// a new user built from t_user receives it and is inserted in sorted place. All other
		/// arguments pass through unchanged to the contract builder.
		/// </summary>
		public void Append(UtilityStore store, RateBook r_book, TableBasic t_user, TableBasic t_person, TableBasic t_ill, TableBasic t_app, TableBasic t_contract, BasicTreeData my_data, string r_path,
			DateTime d_from, DateTime d_thru, DateTime d_to, int format) {

			string g = t_user.MyGuid;
			bool done = false;

			// The count is taken once; the list is only changed by the Insert at the very end,
			// after both loops have finished.
			int count = this.list.Count;
			for (int scan = 0; scan < count; scan++) {
				ReportFlexiCashUser f = (ReportFlexiCashUser)this.list[scan];

				// The guid match ignores case, so guids that differ only in letter case still land
				// in one user group.
				if (string.Compare(g, f.guid, true) == 0) {
					f.Append(store, r_book, t_user, t_person, t_ill, t_app, t_contract,
						my_data, r_path, d_from, d_thru, d_to, format);
					
					done = true;
					break;
				}
			}

			if (done == false) {
				// The user row is built from t_user before the ordering loop so that its agent
				// name is set for Compare.
				ReportFlexiCashUser f = new ReportFlexiCashUser(t_user);
				f.Append(store, r_book, t_user, t_person, t_ill, t_app, t_contract,
					my_data, r_path, d_from, d_thru, d_to, format);

				int index;

				// Stops at the first user whose name sorts after the new one, so a new user goes
				// after existing users with an equal name; e.g. existing names A, C and new B give
				// index 1. If none sorts after, index ends at count and Insert appends.
				for (index = 0; index < count; index++) {
					ReportFlexiCashUser i = (ReportFlexiCashUser)this.list[index];

					if (f.Compare(i) < 0) {
						break;
					}
				}

				this.list.Insert(index, f);
			}
		}
	}
}
