/*
 * Builds the per-user and per-contract rows of the Flexi Cash report. ReportFlexiCashUser keeps
 * agent and agency details from the user table and a list of ReportFlexiCashContract objects,
 * whose figures it sums on demand. Each contract fills itself in its constructor: it files auto
 * credit transactions dated in the report window under its universal, saving and loan accounts. It
 * then runs Accumulate over statement lists, both those stored on universal statement transactions
 * and one produced by the contract plug-in when the bill-to date lags. Append on the user builds a
 * contract and inserts it ordered by product index and policy identity.
 */
using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Library;

namespace MelmeVex {
	/// <summary>
	/// Custom Class used in Flexi Cash Report (Admin)
	/// </summary>
	public class ReportFlexiCashUser {
		/// <summary>
		/// Guid of the user table; the currency group matches incoming contracts against it to find
		/// this user.
		/// </summary>
		public string guid;
		public string agent_number;
		public string agent_name;
		public string agency_name;
		public string agency_line_1;
		public string agency_line_2;
		public string agency_city;
		public string agency_state;
		public string agency_country;
		public string agency_zip;
		public string agency_phone;
		public string agency_email;

		/// <summary>
		/// Holds only ReportFlexiCashContract objects, ordered by product index then policy
		/// identity; the totals cast each element to that type.
		/// </summary>
		public ArrayList list;

		public ReportFlexiCashUser() {
			this.guid = string.Empty;
			this.agent_number = string.Empty;
			this.agent_name = string.Empty;
			this.agency_name = string.Empty;
			this.agency_line_1 = string.Empty;
			this.agency_line_2 = string.Empty;
			this.agency_city = string.Empty;
			this.agency_state = string.Empty;
			this.agency_country = string.Empty;
			this.agency_zip = string.Empty;
			this.agency_phone = string.Empty;
			this.agency_email = string.Empty;

			this.list = new ArrayList();
		}

		/// <summary>
		/// Copies the agent and office fields from the user table once, all as strings; the agent
		/// name is assembled from first, middle and last names and is the key Compare sorts users
		/// by.
		/// </summary>
		public ReportFlexiCashUser(TableBasic t_user) {
			this.guid = t_user.MyGuid;
			this.agent_number = t_user["CompanyNumber"].GetString();
			string nf = t_user["NameFirst"].GetString();
			string nm = t_user["NameMiddle"].GetString();
			string nl = t_user["NameLast"].GetString();
			this.agent_name = PersonName.NameFullReverse(nf, nm, nl);
			this.agency_name = t_user["OfficeName"].GetString();
			this.agency_line_1 = t_user["OfficeAddress"].GetString();
			this.agency_line_2 = t_user["OfficeAddress2"].GetString();
			this.agency_city = t_user["OfficeCity"].GetString();
			this.agency_state = t_user["OfficeStateCode"].GetString();
			this.agency_country = t_user["OfficeCountry"].GetString();
			this.agency_zip = t_user["OfficeZip"].GetString();
			this.agency_phone = t_user["OfficePhone"].GetString();
			this.agency_email = t_user["OfficeEMail"].GetString();

			this.list = new ArrayList();
		}

		/// <summary>
		/// Each account total walks all contracts and adds the matching figure from that contract's
		/// universal, saving or loan account, recomputed on every read; an empty list yields zero.
		/// </summary>
		public int UniversalDebitCount {
			get {
				int count = 0;
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashContract result = (ReportFlexiCashContract)this.list[scan];
					count += result.universal.DebitCount;
				}

				return count;
			}
		}

		public decimal UniversalDebitAmount {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashContract result = (ReportFlexiCashContract)this.list[scan];
					amount += result.universal.DebitAmount;
				}
				
				return amount;
			}
		}

		public int UniversalCreditCount {
			get {
				int count = 0;
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashContract result = (ReportFlexiCashContract)this.list[scan];
					count += result.universal.CreditCount;
				}

				return count;
			}
		}

		public decimal UniversalCreditAmount {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashContract result = (ReportFlexiCashContract)this.list[scan];
					amount += result.universal.CreditAmount;
				}
				
				return amount;
			}
		}

		public int SavingDebitCount {
			get {
				int count = 0;
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashContract result = (ReportFlexiCashContract)this.list[scan];
					count += result.saving.DebitCount;
				}

				return count;
			}
		}

		public decimal SavingDebitAmount {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashContract result = (ReportFlexiCashContract)this.list[scan];
					amount += result.saving.DebitAmount;
				}

				return amount;
			}
		}

		public int SavingCreditCount {
			get {
				int count = 0;
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashContract result = (ReportFlexiCashContract)this.list[scan];
					count += result.saving.CreditCount;
				}
				
				return count;
			}
		}

		public decimal SavingCreditAmount {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashContract result = (ReportFlexiCashContract)this.list[scan];
					amount += result.saving.CreditAmount;
				}
				
				return amount;
			}
		}

		public int LoanDebitCount {
			get {
				int count = 0;
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashContract result = (ReportFlexiCashContract)this.list[scan];
					count += result.loan.DebitCount;
				}

				return count;
			}
		}

		public decimal LoanDebitAmount {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashContract result = (ReportFlexiCashContract)this.list[scan];
					amount += result.loan.DebitAmount;
				}

				return amount;
			}
		}

		public int LoanCreditCount {
			get {
				int count = 0;
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashContract result = (ReportFlexiCashContract)this.list[scan];
					count += result.loan.CreditCount;
				}
				
				return count;
			}
		}

		public decimal LoanCreditAmount {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashContract result = (ReportFlexiCashContract)this.list[scan];
					amount += result.loan.CreditAmount;
				}
				
				return amount;
			}
		}

		/// <summary>
		/// Contract totals add each contract's combined universal, saving and loan count or amount.
		/// </summary>
		public int TotalCount {
			get {
				int count = 0;
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashContract result = (ReportFlexiCashContract)this.list[scan];
					count += result.TotalCount;
				}

				return count;
			}
		}

		public decimal TotalAmount {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashContract result = (ReportFlexiCashContract)this.list[scan];
					amount += result.TotalAmount;
				}

				return amount;
			}
		}

		/// <summary>
		/// These totals sum plain decimal fields on each contract rather than account figures; fee,
		/// tax, stamps, premium and the interest fields are built up by the contract's Accumulate.
		/// </summary>
		public decimal TotalFee {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashContract result = (ReportFlexiCashContract)this.list[scan];
					amount += result.fee;
				}

				return amount;
			}
		}

		public decimal TotalTax {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashContract result = (ReportFlexiCashContract)this.list[scan];
					amount += result.tax;
				}

				return amount;
			}
		}

		public decimal TotalStamps {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashContract result = (ReportFlexiCashContract)this.list[scan];
					amount += result.stamps;
				}

				return amount;
			}
		}

		public decimal TotalPenalty {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashContract result = (ReportFlexiCashContract)this.list[scan];
					amount += result.penalty;
				}

				return amount;
			}
		}

		public decimal TotalPremium {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashContract result = (ReportFlexiCashContract)this.list[scan];
					amount += result.premium;
				}
				
				return amount;
			}
		}

		public decimal TotalInterestUniversal {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashContract result = (ReportFlexiCashContract)this.list[scan];
					amount += result.i_universal;
				}

				return amount;
			}
		}

		public decimal TotalInterestSaving {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashContract result = (ReportFlexiCashContract)this.list[scan];
					amount += result.i_saving;
				}

				return amount;
			}
		}

		public decimal TotalInterestLoan {
			get {
				decimal amount = new decimal(0);
				for (int scan = 0; scan < this.list.Count; scan++) {
					ReportFlexiCashContract result = (ReportFlexiCashContract)this.list[scan];
					amount += result.i_loan;
				}

				return amount;
			}
		}

		/// <summary>
		/// Builds one display line from the agent and agency fields, skipping empty parts and
		/// separating the present ones with " - ".
		/// </summary>
		public string Text(int format) {
			string scan, result;

			scan = this.agent_name;
			// The agent part is the name, then " - " and the number when both exist; with an empty
			// name and number 42 the part is just "42".
			if (this.agent_number.Length > 0) {
				if (scan.Length > 0) scan += " - ";
				scan += this.agent_number;
			}
			string agent = scan;

			// The address part joins the agency name, the assembled street lines and the assembled
			// city line with ", ", leaving out any that are empty.
			scan = this.agency_name;
			string addr = AddressMultiline.Assemble(this.agency_line_1, this.agency_line_2);
			string city = AddressLocale.Assemble(this.agency_city, this.agency_state, this.agency_country, this.agency_zip);
			if (addr.Length > 0) {
				if (scan.Length > 0) scan += ", ";
				scan += addr;
			}
			if (city.Length > 0) {
				if (scan.Length > 0) scan += ", ";
				scan += city;
			}

			string phone = this.agency_phone;
			string email = this.agency_email;

			// Labels are added in the fixed order Agent, Address, Phone, E-Mail; a user with only
			// a phone yields just "Phone: ..." and one with no data yields an empty string.
			result = string.Empty;
			if (agent.Length > 0) {
				if (result.Length > 0) result += " - ";
				result += "Agent: " + agent;
			}
			if (scan.Length > 0) {
				if (result.Length > 0) result += " - ";
				result += "Address: " + scan;
			}
			if (phone.Length > 0) {
				if (result.Length > 0) result += " - ";
				result += "Phone: " + phone;
			}
			if (email.Length > 0) {
				if (result.Length > 0) result += " - ";
				result += "E-Mail: " + email;
			}

			return result;
		}

		/// <summary>
		/// Orders users by agent name ignoring case; the currency group uses it to place new users.
		/// </summary>
		public int Compare(ReportFlexiCashUser that) {
			return string.Compare(this.agent_name, that.agent_name, true);
		}

		/// <summary>
		/// Builds the contract row, which does all the reading and statement work in its
		/// constructor. It then inserts the row before the first existing contract that sorts after
		/// it, so equal keys keep their arrival order and a row that sorts last is appended.
		/// </summary>
		public void Append(UtilityStore store, RateBook r_book, TableBasic t_user, TableBasic t_person, TableBasic t_ill, TableBasic t_app, TableBasic t_contract, BasicTreeData my_data, string r_path,
			DateTime d_from, DateTime d_thru, DateTime d_to, int format) {

			ReportFlexiCashContract cc = new ReportFlexiCashContract(store, r_book, t_user, t_person, t_ill, t_app,
				t_contract, my_data, r_path, d_from, d_thru, d_to, format);

			int count = this.list.Count;
			int index;

			for (index = 0; index < count; index++) {
				ReportFlexiCashContract c = (ReportFlexiCashContract)this.list[index];
				if (cc.Compare(c) < 0) break;
			}

			this.list.Insert(index, cc);
		}
	}

	/// <summary>
	/// Custom Class used in Flexi Cash Report (Admin)
	/// </summary>
	public class ReportFlexiCashContract {
		public string client_name;
		public int client_sex;
		public DateTime client_dob;
		public string the_type;
		public string product_index;
		public string product_name;
		public long policy_identity;
		public string policy_number;

		/// <summary>
		/// Each account holds the transactions the constructor picked for one account type; the
		/// contract totals add the three together.
		/// </summary>
		public ReportFlexiCashAccount universal;
		public ReportFlexiCashAccount saving;
		public ReportFlexiCashAccount loan;

		/// <summary>
		/// Running figures filled by Accumulate over statement days; both constructors start them
		/// at zero.
		/// </summary>
		public decimal fee;
		public decimal tax;
		public decimal stamps;
		public decimal penalty;
		public decimal premium;
		public decimal i_universal;
		public decimal i_saving;
		public decimal i_loan;

		public ReportFlexiCashContract() {
			this.client_name = string.Empty;
			this.client_sex = 0;
			this.client_dob = new DateTime(0);
			this.the_type = string.Empty;
			this.product_index = string.Empty;
			this.product_name = string.Empty;
			this.policy_identity = 0;
			this.policy_number = string.Empty;

			this.universal = new ReportFlexiCashAccount();
			this.saving = new ReportFlexiCashAccount();
			this.loan = new ReportFlexiCashAccount();

			this.fee = new decimal(0);
			this.tax = new decimal(0);
			this.stamps = new decimal(0);
			this.penalty = new decimal(0);
			this.premium = new decimal(0);
			this.i_universal = new decimal(0);
			this.i_saving = new decimal(0);
			this.i_loan = new decimal(0);
		}

		/// <summary>
		/// Reads one contract and gathers its report figures, in an order that matters. Client and
		/// policy fields come first, then stored transactions are filed into accounts and stored
		/// universal statements are accumulated. Last, if the bill-to date is before the effective
		/// paid-through date, a new statement is generated for that gap and accumulated too. Every
		/// date test treats d_from as inclusive and d_to as exclusive.
		/// </summary>
		public ReportFlexiCashContract(UtilityStore store, RateBook r_book, TableBasic t_user, TableBasic t_person, TableBasic t_ill, TableBasic t_app, TableBasic t_contract, BasicTreeData my_data, string r_path,
			DateTime d_from, DateTime d_thru, DateTime d_to, int format) {
		
			int scan, count;
			BasicNodeData node;
			// DataPerson holds packet markup; client name, sex and date of birth are read from it
			// rather than from t_person.
			Packet dt = new Packet();
			dt.MarkupIn(t_contract["DataPerson"].GetString(), "Packet");

			this.client_name = dt.GetString("ClientNameReverse");
			this.client_sex = dt.GetInt32("ClientSex");
			this.client_dob = dt.GetDateTime("ClientDOB");
			this.the_type = t_contract["Type"].GetString();
			this.product_index = t_contract["ProductIndex"].GetString();
			this.product_name = t_contract["ProductName"].GetString();
			this.policy_identity = t_contract["PolicyIdentity"].GetInt64();
			this.policy_number = t_contract["PolicyNumber"].GetString();

			this.universal = new ReportFlexiCashAccount();
			this.saving = new ReportFlexiCashAccount();
			this.loan = new ReportFlexiCashAccount();

			this.fee = new decimal(0);
			this.tax = new decimal(0);
			this.stamps = new decimal(0);
			this.penalty = new decimal(0);
			this.premium = new decimal(0);
			this.i_universal = new decimal(0);
			this.i_saving = new decimal(0);
			this.i_loan = new decimal(0);

			// NOTE: start by examining the transactions, since we trigger off of days paid thru
			for (scan = 0; scan < my_data.my_child.Count; scan++) {
				node = (BasicNodeData)my_data.my_child[scan];
				// Only Account children are examined; their Type picks the target account, and any
				// other type leaves account null so that account's transactions are skipped.
				if (string.Compare(node.my_table.MyName, "Account", true) == 0) {
					ReportFlexiCashAccount account = null;
					long cat = node.my_table["Type"].GetInt64();
					switch(cat) {
						case (long)AccountType.Universal:
							account = this.universal;
							break;
						case (long)AccountType.Saving:
							account = this.saving;
							break;
						case (long)AccountType.Loan:
							account = this.loan;
							break;
					}

					if (account != null) {
						int find;
						for (find = 0; find < node.my_child.Count; find++) {
							BasicNodeData tr = (BasicNodeData)node.my_child[find];
							if (string.Compare(tr.my_table.MyName, "TransItem", true) == 0) {
								DateTime date = tr.my_table["DateCreated"].GetDateTime();
								// The window is half-open, so a transaction created exactly at
								// d_to is left out.
								if (date >= d_from && date < d_to) {
									long trans_class = tr.my_table["Class"].GetInt64();
									bool trans_auto = tr.my_table["IsAuto"].GetBoolean();
									decimal trans_amount = tr.my_table["Amount"].GetDecimal();
									// Only automatic transactions of the credit class are kept in
									// this pass; manual ones and other classes are ignored.
									if (trans_class == (long)MyClass.Credit) {
										if (trans_auto) {
											// The sign picks the list: a positive amount goes to
											// credit, a zero or negative amount to debit, so -50
											// lands in debit.
											if (trans_amount > new decimal(0)) {
												account.credit.Add(new ReportFlexiCashTrans(tr.my_table));
											}
											else {
												account.debit.Add(new ReportFlexiCashTrans(tr.my_table));
											}
										}
									}
								}
							}
						}
					}
				}
			}

			// The paid-to and bill-to dates drive both the statement day filter and whether a
			// fresh statement run is needed.
			DateTime paid = t_contract["DatePaidTo"].GetDateTime();
			DateTime bill = t_contract["DateBillTo"].GetDateTime();
			
			// This pass reads only universal accounts; saving and loan figures come from the same
			// statement lists inside Accumulate.
			for (scan = 0; scan < my_data.my_child.Count; scan++) {
				node = (BasicNodeData)my_data.my_child[scan];
				if (string.Compare(node.my_table.MyName, "Account", true) == 0) {
					long cat = node.my_table["Type"].GetInt64();
					if (cat == (long)AccountType.Universal) {
						int find;
						for (find = 0; find < node.my_child.Count; find++) {
							BasicNodeData tr = (BasicNodeData)node.my_child[find];
							if (string.Compare(tr.my_table.MyName, "TransItem", true) == 0) {
								long trans_class = tr.my_table["Class"].GetInt64();
								bool trans_auto = tr.my_table["IsAuto"].GetBoolean();
								long trans_action = tr.my_table["AutoAction"].GetInt64();
								if (trans_class == (long)MyClass.Debit) {
									// Only automatic debits made by the statement action carry a
									// StatementList; each one found is accumulated, so several
									// such transactions add up.
									if (trans_auto && trans_action == (long)ActionDebit.Statement) {
										string stmt = tr.my_table["StatementList"].GetString();
										this.Accumulate(stmt, paid, d_from, d_thru, d_to);
									}
								}
							}
						}
					}
				}
			}

			// NOTE: this is a hack SPECIFICALLY for Flexi Cash
			DateTime p_thru = d_to;
			// p_thru is the earlier of d_to and the paid-to date; e.g. a d_to of 1 March and a
			// paid-to of 15 February give 15 February, and a bill-to date before that triggers a
			// statement run from bill-to up to p_thru.
			if (p_thru > paid) p_thru = paid;
			if (bill < p_thru) {
				// The packet is assembled in the shape the contract plug-in reads: system
				// parameters, user, client person, the ill and app packets, contract fields,
				// links, product rate, service forms and accounts.
				Packet parameters = new Packet();
				string sx;
				XmlDocument xd;
				sx = "SystemParams";
				xd = store.GetSysNotes(sx);
				parameters[sx] = xd.OuterXml;

				TableUser.Pull(parameters, t_user, format);

				string tname;
				tname = "Client";
				TablePerson.Pull(parameters, t_person, tname);

				Packet db_i = new Packet();
				TableIll.Pull(db_i, t_ill);
				parameters["DataIll"] = db_i;

				Packet db_a = new Packet();
				TableApp.Pull(db_a, t_app);
				parameters["DataApp"] = db_a;

				TableContract.Pull(parameters, t_contract);

				string s_table, s_guid;
				s_table = t_contract.MyName;
				s_guid = t_contract.MyGuid;

				Packet input = new Packet();
				input["TheTable"] = s_table;
				input["TheGuid"] = s_guid;

				string group, part;
				group = "UtilityGroup";
				part = "GetMemberLinkList";
				// The input packet carries the table name and guid in and receives the member link
				// list back as a file, which is decoded as UTF-8 text.
				UtilityPlugIn.Indirect(r_path, group, part, string.Empty, store, input, null);

				LinkList links = new LinkList(new UTF8Encoding().GetString(input.GetFile("LinkList")));
				parameters["LinkList"] = links.MarkupOut();

				string c_product = t_contract["ProductIndex"].GetString();
				RateProduct the_product = r_book.GetProduct(c_product);
				parameters["Rate"] = the_product.DocumentOut();

				// The plug-in type is read from the assembled packet, not from the the_type field,
				// and selects which contract plug-in runs the Statement part.
				string the_type = parameters.GetString("Type");
				// NOTE: don't need these, but maintain convention in case they're needed
				parameters["DateStart"] = bill;
				parameters["DateStop"] = p_thru;

				// Service forms are stored under an indexed key starting at 0; count is reset
				// before the accounts so their indices also start at 0.
				count = 0;
				for (scan = 0; scan < my_data.my_child.Count; scan++) {
					node = (BasicNodeData)my_data.my_child[scan];
					if (string.Compare(node.my_table.MyName, "ServiceForm", true) == 0) {
						parameters["TableService", count++] = node.my_table;
					}
				}

				count = 0;
				for (scan = 0; scan < my_data.my_child.Count; scan++) {
					BasicNodeData n_account = (BasicNodeData)my_data.my_child[scan];
					if (string.Compare(n_account.my_table.MyName, "Account", true) == 0) {
						Packet input_a = new Packet();
						TableAccount.Pull(input_a, n_account.my_table);

						// Account rate data is read from the store and attached only when the
						// pulled account reports HasRate.
						if (input_a.GetBoolean("HasRate")) {
							RateAccount ra = new RateAccount(n_account.my_table);
							ra.Read(store, n_account.my_table.MyName, n_account.my_table.MyGuid);
							input_a["Rate"] = ra.DocumentOut();
						}

						// All TransItem rows of the account are passed on, without the date filter
						// used in the first pass.
						int find = 0;
						int local;
						for (local = 0; local < n_account.my_child.Count; local++) {
							BasicNodeData tr = (BasicNodeData)n_account.my_child[local];
							if (string.Compare(tr.my_table.MyName, "TransItem", true) == 0) {
								input_a["TableTrans", find++] = tr.my_table;
							}
						}

						input_a["MyGuid"] = n_account.my_table.MyGuid;

						parameters["DataAccount", count++] = input_a;
					}
				}

				// The plug-in writes its result back into parameters, where StatementList is read
				// from; an empty result makes Accumulate do nothing.
				ContractPlugIn.Invoke(r_path, the_type, parameters, "Statement");
				string stmt = parameters.GetString("StatementList");
				this.Accumulate(stmt, paid, d_from, d_thru, d_to);
			}
		}

		/// <summary>
		/// Counts and amounts add the three accounts' own totals; the figures built by Accumulate
		/// are kept separately and not included here.
		/// </summary>
		public int TotalCount {
			get {
				int count = 0;
				count += this.universal.TotalCount;
				count += this.saving.TotalCount;
				count += this.loan.TotalCount;

				return count;
			}
		}

		public decimal TotalAmount {
			get {
				decimal amount = new decimal(0);
				amount += this.universal.TotalAmount;
				amount += this.saving.TotalAmount;
				amount += this.loan.TotalAmount;

				return amount;
			}
		}

		/// <summary>
		/// Orders by product index ignoring case, then by policy identity; Math.Sign reduces the
		/// difference to -1, 0 or 1, so identities 7 and 12 give -1.
		/// </summary>
		public int Compare(ReportFlexiCashContract that) {
			int cf = string.Compare(this.product_index, that.product_index, true);
			if (cf == 0) {
				cf = Math.Sign(this.policy_identity - that.policy_identity);
			}

			return cf;
		}

		/// <summary>
		/// Adds one statement list's daily figures into the fee, tax, stamps, premium and interest
		/// fields. Days outside d_from to d_to are skipped. Universal figures count only for days
		/// before the paid-to date, while saving and loan figures count for every day in the
		/// window.
		/// </summary>
		private void Accumulate(string t, DateTime d_paid, DateTime d_from, DateTime d_thru, DateTime d_to) {
			// An empty statement string adds nothing.
			if (t.Length > 0) {
				StatementList sl = new StatementList(t);
		
				// GetDays gives the number of day entries; each day is addressed by its index for
				// its date and figures.
				int count = sl.GetDays();
				for (int scan = 0; scan < count; scan++) {
					DateTime date = sl.GetDate(scan);
					if (date >= d_from && date < d_to) {
						// With a paid-to date of the 10th, universal figures from the 10th onward
						// are left out.
						if (date < d_paid) {
							decimal pg = sl.GetDecimal(AccountType.Universal, scan, "PGross", ListAggregate.Total);
							decimal pn = sl.GetDecimal(AccountType.Universal, scan, "PNet", ListAggregate.Total);
							decimal wg = sl.GetDecimal(AccountType.Universal, scan, "WGross", ListAggregate.Total);
							decimal wn = sl.GetDecimal(AccountType.Universal, scan, "WNet", ListAggregate.Total);
							decimal fi = sl.GetDecimal(AccountType.Universal, scan, "Fee", ListAggregate.Total);
							decimal ex = sl.GetDecimal(AccountType.Universal, scan, "Expense", ListAggregate.Total);
							decimal mn = sl.GetDecimal(AccountType.Universal, scan, "MNet", ListAggregate.Total);
							decimal tx = sl.GetDecimal(AccountType.Universal, scan, "Tax", ListAggregate.Total);
							decimal st = sl.GetDecimal(AccountType.Universal, scan, "Stamps", ListAggregate.Total);
							decimal ia = sl.GetDecimal(AccountType.Universal, scan, "IAmount", ListAggregate.Total);

							// The fee collects the gross-minus-net spreads plus the explicit fee
							// and expense; e.g. PGross 100, PNet 95, WGross 20, WNet 18, Fee 2 and
							// Expense 1 add 5 + 2 + 2 + 1 = 10.
							this.fee += pg - pn + ((wg - wn)) + fi + ex;
							this.tax += tx;
							this.stamps += st;
							this.premium += mn;
							// Universal and saving interest are subtracted from their fields while
							// loan interest is added, so the three interest fields carry different
							// signs.
							this.i_universal -= ia;
						}

						// Saving and loan figures are taken for every day in the window, with no
						// paid-to check.
						decimal sg = sl.GetDecimal(AccountType.Saving, scan, "SGross", ListAggregate.Total);
						decimal sn = sl.GetDecimal(AccountType.Saving, scan, "SNet", ListAggregate.Total);
						decimal cg = sl.GetDecimal(AccountType.Saving, scan, "CGross", ListAggregate.Total);
						decimal cn = sl.GetDecimal(AccountType.Saving, scan, "CNet", ListAggregate.Total);
						decimal tx2 = sl.GetDecimal(AccountType.Saving, scan, "Tax", ListAggregate.Total);
						decimal ia2 = sl.GetDecimal(AccountType.Saving, scan, "IAmount", ListAggregate.Total);
						
						// The saving fee adds both spreads; e.g. SGross 10, SNet 9, CGross 4 and
						// CNet 4 add 1.
						this.fee += sg - sn + (cg - cn);
						this.tax += tx2;
						this.i_saving -= ia2;

						decimal lg = sl.GetDecimal(AccountType.Loan, scan, "LGross", ListAggregate.Total);
						decimal ln = sl.GetDecimal(AccountType.Loan, scan, "LNet", ListAggregate.Total);
						decimal rg = sl.GetDecimal(AccountType.Loan, scan, "RGross", ListAggregate.Total);
						decimal rn = sl.GetDecimal(AccountType.Loan, scan, "RNet", ListAggregate.Total);
						decimal tx3 = sl.GetDecimal(AccountType.Loan, scan, "Tax", ListAggregate.Total);
						decimal ia3 = sl.GetDecimal(AccountType.Loan, scan, "IAmount", ListAggregate.Total);

						this.fee += lg - ln + (rg - rn);
						this.tax += tx3;
						this.i_loan += ia3;
					}
				}
			}
		}
	}
}
