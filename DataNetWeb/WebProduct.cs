/*
 * Serves product and client data for a web front end: it loads product profiles from paths under
 * the assembly's resource directory, prunes their product records by criteria, hands calculation,
 * graph and print work to loader classes, and reads and writes client records through a WebStore.
 * Every filter and age-range method clears the profile's Root while it lists and reads records,
 * then puts the saved Root back. The state list is loaded lazily into a cached field on first use
 * and kept for the life of the instance. ClientWrite saves household, person, address, phone and
 * e-mail in that order, because each insert takes its parent GUID from a record saved earlier in
 * the same call.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;
using Library;
using DataNetCommon;
using MelmeVex;

namespace DataNetWeb
{
	public class WebProduct
	{
		/// <summary>
		/// Directory prefix taken from AssemblyInfo; product files and the calc, graph and print
		/// loaders all resolve their paths against it.
		/// </summary>
		private string		RPath;
		/// <summary>
		/// Resource container path (RPath plus DataNetWeb.RFile); resource text is loaded as
		/// "RName|entry name".
		/// </summary>
		private string		RName;

		/// <summary>
		/// Cache filled by LoadStateList; null means it has not been loaded yet.
		/// </summary>
		private StateList	TheStateList;

		/// <summary>コンストラクタ</summary>
		public WebProduct()
		{
			AssemblyInfo	info = new AssemblyInfo();
			RPath = info.RPath;
			RName = RPath + DataNetWeb.RFile;

			// Left null so the first call that needs states triggers LoadStateList.
			TheStateList = null;
		}

		/// <summary>デフォルトステート</summary>
		public string DefaultState
		{
			// Rereads DefaultState.Init from the resource on every get, with no caching; any
			// failure in loading or parsing yields an empty string instead of an exception.
			get
			{
				string		rets = string.Empty;

				try
				{
					ResLoad		res = new ResLoad();
					InitFile	init = new InitFile();
					init.FileText(res.LoadString(RName + "|DefaultState.Init"));
					rets = init.GetString("DefaultState");
				}
				catch
				{
				}

				return rets;
			}
		}

		/// <summary>自宅アクセスパスワード</summary>
		public string UnlockPass
		{
			// Same pattern as DefaultState, reading the UnlockPass key from HomeOffice.Init; a
			// missing resource or key gives an empty string.
			get
			{
				string		rets = string.Empty;

				try
				{
					ResLoad		m01 = new ResLoad();
					InitFile	m02 = new InitFile();
					m02.FileText(m01.LoadString(RName + "|HomeOffice.Init"));
					rets = m02.GetString("UnlockPass");
				}
				catch
				{
				}

				return rets;
			}
		}

		/// <summary>ステートの一覧を取得</summary>
		public StateList GetStateList()
		{
			// Makes sure the cache exists, then returns a new StateList built from it rather than
			// the cached instance itself.
			LoadStateList();

			return new StateList(TheStateList);
		}

		public string GetStateName(string state_code)
		{
			string		rets = string.Empty;

			LoadStateList();
			// Linear scan with a case-insensitive compare, so "ca" finds an item coded "CA"; the
			// first match wins, and an unknown code returns an empty string.
			for (int i = TheStateList.States.Count, j = 0; j < i; j++)
			{
				StateItem	item = (StateItem)TheStateList.States[j];

				if (string.Compare(state_code, item.StateCode, true) == 0)
				{
					rets = item.StateName;
					break;
				}
			}

			return rets;
		}

		/// <summary>商品情報を取得(マークアップ)</summary>
		public ProdProfile LoadProdMarkup(string f)
		{
			ProdProfile		pp = new ProdProfile();

			// The file name is resolved under RPath, and "Profile" is passed to LoadMarkup along
			// with the full path.
			pp.LoadMarkup(RPath + f, "Profile");

			return pp;
		}

		/// <summary>商品情報を取得(リソース)</summary>
		public ProdProfile LoadProdResource(string f)
		{
			ProdProfile		pp = new ProdProfile();

			// Like LoadProdMarkup, but loads from a resource under RPath with no extra argument.
			pp.LoadResource(RPath + f);

			return pp;
		}

		/// <summary>内部インデックスによるフィルタリング</summary>
		public void FilterIndex(ProdProfile p, string filter)
		{
			// Splits on commas without trimming, so "A, B" becomes "A" and " B", and " B" will not
			// match an index of "B". An empty filter string becomes a single empty entry.
			FilterIndex(p, filter.Split(','));
		}

		/// <summary>内部インデックスによるフィルタリング</summary>
		public void FilterIndex(ProdProfile p, string[] filter)
		{
			// Root is cleared so that ListRecord(string.Empty) lists the top-level product records
			// and keys such as "id.Index" are read from the top; the saved Root is put back at the
			// end.
			string		root = p.Root;
			p.Root = string.Empty;

			// The IDs are collected into an array before the loop, so DropRecord can remove
			// records while the loop walks this snapshot.
			string[]	prod_ids = p.ListRecord(string.Empty);
			foreach (string prod_id in prod_ids)
			{
				string	index = p.GetString(prod_id + ".Index");

				bool	hit = false;
				// A record is kept when its Index equals any filter entry, ignoring case. With an
				// empty filter array, hit stays false and every record is dropped.
				for (int i = filter.Length, j = 0; j < i; j++)
				{
					if (string.Compare(index, filter[j], true) == 0)
					{
						hit = true;
						break;
					}
				}

				if (!hit)
				{
					p.DropRecord(prod_id);
				}
			}

			p.Root = root;
		}

		/// <summary>内部インデックスによるフィルタリング</summary>
		public void FilterIndex(ProdProfile p, Packet filter)
		{
			// Packet-driven variant. The packet is keyed by index value, and a record is dropped
			// only when the packet has a value for its index and that value reads as false.
			// Indexes absent from the packet are kept, so an empty packet drops nothing.
			string		root = p.Root;
			p.Root = string.Empty;

			string[]	prod_ids = p.ListRecord(string.Empty);
			foreach (string prod_id in prod_ids)
			{
				string	index = p.GetString(prod_id + ".Index");

				// Example: a packet {X=true, Y=false} drops Y records, keeps X records, and keeps
				// Z records because TestValue("Z") fails.
				if (filter.TestValue(index) && !filter.GetBoolean(index))
				{
					p.DropRecord(prod_id);
				}
			}

			p.Root = root;
		}

		/// <summary>内部会社一覧によるフィルタリング</summary>
		public void FilterCompany(ProdProfile p, string filter)
		{
			// Same comma split as FilterIndex, with the same untrimmed-entry behaviour.
			FilterCompany(p, filter.Split(','));
		}

		/// <summary>内部会社一覧によるフィルタリング</summary>
		public void FilterCompany(ProdProfile p, string[] filter)
		{
			// Same keep-if-any-match rule as FilterIndex, applied to each record's Company value.
			string		root = p.Root;
			p.Root = string.Empty;

			string[]	prod_ids = p.ListRecord(string.Empty);
			foreach (string prod_id in prod_ids)
			{
				string	company = p.GetString(prod_id + ".Company");

				bool	hit = false;
				for (int i = filter.Length, j = 0; j < i; j++)
				{
					if (string.Compare(company, filter[j], true) == 0)
					{
						hit = true;
						break;
					}
				}

				if (!hit)
				{
					p.DropRecord(prod_id);
				}
			}

			p.Root = root;
		}

		/// <summary>区分によるフィルタリング</summary>
		public void FilterClass(ProdProfile p, string filter)
		{
			// Comma-separated form; entries are not trimmed.
			FilterClass(p, filter.Split(','));
		}

		/// <summary>区分によるフィルタリング</summary>
		public void FilterClass(ProdProfile p, string[] filter)
		{
			// Keeps records whose Class equals one of the filter entries, ignoring case; all
			// others are dropped.
			string		root = p.Root;
			p.Root = string.Empty;

			string[]	prod_ids = p.ListRecord(string.Empty);
			foreach (string prod_id in prod_ids)
			{
				string	prod_class = p.GetString(prod_id + ".Class");

				bool	hit = false;
				for (int i = filter.Length, j = 0; j < i; j++)
				{
					if (string.Compare(prod_class, filter[j], true) == 0)
					{
						hit = true;
						break;
					}
				}

				if (!hit)
				{
					p.DropRecord(prod_id);
				}
			}

			p.Root = root;
		}

		/// <summary>種類によるフィルタリング</summary>
		public void FilterType(ProdProfile p, string filter)
		{
			// Comma-separated form; entries are not trimmed.
			FilterType(p, filter.Split(','));
		}

		/// <summary>種類によるフィルタリング</summary>
		public void FilterType(ProdProfile p, string[] filter)
		{
			// Keeps records whose Type equals one of the filter entries, ignoring case; all others
			// are dropped.
			string		root = p.Root;
			p.Root = string.Empty;

			string[]	prod_ids = p.ListRecord(string.Empty);
			foreach (string prod_id in prod_ids)
			{
				string	type = p.GetString(prod_id + ".Type");

				bool	hit = false;
				for (int i = filter.Length, j = 0; j < i; j++)
				{
					if (string.Compare(type, filter[j], true) == 0)
					{
						hit = true;
						break;
					}
				}

				if (!hit)
				{
					p.DropRecord(prod_id);
				}
			}

			p.Root = root;
		}

		/// <summary>自宅アクセスによるフィルタリング</summary>
		public void FilterHomeOffice(ProdProfile p, bool is_home)
		{
			// Only records marked HomeOfficeOnly can be dropped, and only when is_home is false;
			// with is_home true every record is kept.
			string		root = p.Root;
			p.Root = string.Empty;

			string[]	prod_ids = p.ListRecord(string.Empty);
			foreach (string prod_id in prod_ids)
			{
				bool	home_office_only = p.GetBoolean(prod_id + ".HomeOfficeOnly");

				bool	drop = false;
				if (home_office_only && !is_home)
				{
					drop = true;
				}

				if (drop)
				{
					p.DropRecord(prod_id);
				}
			}

			p.Root = root;
		}

		/// <summary>販売開始日によるフィルタリング</summary>
		public void FilterDOP(ProdProfile p, DateTime dop)
		{
			// A record survives only if DateOn holds a DateTime that is at or before dop, and
			// DateOff is either not a DateTime or later than dop. A record with no DateOn value is
			// always dropped.
			string		root = p.Root;
			p.Root = string.Empty;

			string[]	prod_ids = p.ListRecord(string.Empty);
			foreach (string prod_id in prod_ids)
			{
				object	date_on = p.GetData(prod_id + ".DateOn");
				object	date_off = p.GetData(prod_id + ".DateOff");

				bool	drop = false;
				// Example: with DateOn before dop and DateOff equal to dop, the inner test dop >=
				// DateOff holds and the record is dropped, so DateOff is exclusive while DateOn is
				// inclusive.
				if (date_on is DateTime && dop >= (DateTime)date_on)
				{
					if (date_off is DateTime && dop >= (DateTime)date_off)
					{
						drop = true;
					}
				}
				else
				{
					drop = true;
				}

				if (drop)
				{
					p.DropRecord(prod_id);
				}
			}

			p.Root = root;
		}

		/// <summary>適用年令によるフィルタリング</summary>
		public void FilterDOB(ProdProfile p, DateTime dop, DateTime dob)
		{
			// Computes the applicant's age as of dop for each product using that product's own age
			// mode, then drops records whose age falls outside the issue range.
			string		root = p.Root;
			p.Root = string.Empty;

			string[]	prod_ids = p.ListRecord(string.Empty);
			foreach (string prod_id in prod_ids)
			{
				int	age_min = p.GetInt32(prod_id + ".Age().IssueMin");
				int	age_max = p.GetInt32(prod_id + ".Age().IssueMax");
				int	calc_mode = p.GetInt32(prod_id + ".Age().Mode");

				int	age = 0;
				// Mode 0 uses age at last birthday and mode 1 uses nearest age. Any other mode
				// leaves age at 0, so such a record survives only if its range includes 0.
				switch (calc_mode)
				{
				case 0:
					age = PersonAge.CalcAgeLast(dob, dop);
					break;
				case 1:
					age = PersonAge.CalcAgeNearest(dob, dop);
					break;
				}

				// Both bounds are inclusive: with IssueMin 18 and IssueMax 75, ages 18 and 75 are
				// kept and 76 is dropped.
				if (age < age_min || age > age_max)
				{
					p.DropRecord(prod_id);
				}
			}

			p.Root = root;
		}

		/// <summary>適用年令によるフィルタリング</summary>
		public void FilterDOB(ProdProfile p, DateTime dop, DateTime dob, string state)
		{
			// For a state such as "NY" the prefix becomes ".StateSpecific(NY)", which is inserted
			// between the product ID and ".Age()".
			string	state_specific = ".StateSpecific(" + state + ")";

			string		root = p.Root;
			p.Root = string.Empty;

			string[]	prod_ids = p.ListRecord(string.Empty);
			foreach (string prod_id in prod_ids)
			{
				string		state_part = state_specific;
				// A product's state-specific age block is used only if its ".Age().Root" key
				// exists. This is decided per product, so products with and without a state
				// override can be mixed in one pass.
				if (!p.Exists(prod_id + state_part + ".Age().Root"))
				{
					// 州特有の年令情報がなければデフォルトの年令情報を使用
					state_part = string.Empty;
				}

				int	age_min = p.GetInt32(prod_id + state_part + ".Age().IssueMin");
				int	age_max = p.GetInt32(prod_id + state_part + ".Age().IssueMax");
				int	calc_mode = p.GetInt32(prod_id + state_part + ".Age().Mode");

				int	age = 0;
				switch (calc_mode)
				{
				case 0:
					age = PersonAge.CalcAgeLast(dob, dop);
					break;
				case 1:
					age = PersonAge.CalcAgeNearest(dob, dop);
					break;
				}

				if (age < age_min || age > age_max)
				{
					p.DropRecord(prod_id);
				}
			}

			p.Root = root;
		}

		/// <summary>州別対応によるフィルタリング</summary>
		public void FilterState(ProdProfile p, string filter)
		{
			// Reads "id.State().<filter>" as an integer and drops the record when it is 0, so the
			// filter must be a key name exactly as stored under State().
			string		root = p.Root;
			p.Root = string.Empty;

			string[]	prod_ids = p.ListRecord(string.Empty);
			foreach (string prod_id in prod_ids)
			{
				if (p.GetInt32(prod_id + ".State()." + filter) == 0)
				{
					p.DropRecord(prod_id);
				}
			}

			p.Root = root;
		}

		/// <summary>
		/// Widens [age_min, age_max] to the smallest IssueMin and largest IssueMax across all
		/// records. The first record overwrites the caller's values, and with no records both refs
		/// are left as passed in.
		/// </summary>
		public void GetAgeRange(ProdProfile p, ref int age_min, ref int age_max)
		{
			string		root = p.Root;
			p.Root = string.Empty;

			string[]	prod_ids = p.ListRecord(string.Empty);
			for (int i = prod_ids.Length, j = 0; j < i; j++)
			{
				int	min = p.GetInt32(prod_ids[j] + ".Age().IssueMin");
				int	max = p.GetInt32(prod_ids[j] + ".Age().IssueMax");

				// Example: ranges 18–60 and 0–75 give age_min 0 and age_max 75.
				if (j == 0)
				{
					age_min = min;
					age_max = max;
				}
				else
				{
					age_min = Math.Min(age_min, min);
					age_max = Math.Max(age_max, max);
				}
			}

			p.Root = root;
		}

		/// <summary>
		/// Same union as the other overload, but each product uses its StateSpecific age block when
		/// its Age().Root exists and falls back to the default block otherwise.
		/// </summary>
		public void GetAgeRange(ProdProfile p, ref int age_min, ref int age_max, string state)
		{
			string	state_specific = ".StateSpecific(" + state + ")";

			string		root = p.Root;
			p.Root = string.Empty;

			string[]	prod_ids = p.ListRecord(string.Empty);
			for (int i = prod_ids.Length, j = 0; j < i; j++)
			{
				string		state_part = state_specific;
				if (!p.Exists(prod_ids[j] + state_part + ".Age().Root"))
				{
					// 州特有の年令情報がなければデフォルトの年令情報を使用
					state_part = string.Empty;
				}

				int	min = p.GetInt32(prod_ids[j] + state_part + ".Age().IssueMin");
				int	max = p.GetInt32(prod_ids[j] + state_part + ".Age().IssueMax");

				if (j == 0)
				{
					age_min = min;
					age_max = max;
				}
				else
				{
					age_min = Math.Min(age_min, min);
					age_max = Math.Max(age_max, max);
				}
			}

			p.Root = root;
		}

		/// <summary>試算</summary>
		public void InvokeCalc(ProdProfile p, Packet DataPerson, Packet DataIn, Packet DataOut, string action)
		{
			// The profile's ObjCalc value names what ProdCalcLoad should run, resolved against
			// RPath. The packets are passed through unchanged and action is forwarded as given.
			ProdCalcLoad.Invoke(RPath, p.GetString("ObjCalc"), p, DataPerson, DataIn, DataOut, action);
		}

		/// <summary>グラフ</summary>
		public void InvokeGraph(
					ProdProfile	p, 
					Packet		DataPerson, 
					Packet		DataIn, 
					Packet		DataOut, 
					Packet		DataOption, 
					Graph		g)
		{
			// Dispatches through the profile's ObjGraph value, passing the Graph to draw into
			// along with the data and option packets.
			ProdGraphLoad.Invoke(RPath, p.GetString("ObjGraph"), p, DataPerson, DataIn, DataOut, DataOption, g);
		}

		/// <summary>印刷</summary>
		public void InvokePrint(
					ProdProfile	p, 
					Packet		DataPerson, 
					Packet		DataIn, 
					Packet		DataOut, 
					Packet		DataOption, 
					Canvas		c)
		{
			// Dispatches through the profile's ObjPrint value, passing the Canvas to render into.
			ProdPrintLoad.Invoke(RPath, p.GetString("ObjPrint"), p, DataPerson, DataIn, DataOut, DataOption, c);
		}

		/// <summary>ツリー情報を読込み</summary>
		public ProdClientList ReadTreeIll(string id_agent, string table, string extension, string comment)
		{
			// Convenience overload that creates its own WebStore for the call.
			WebStore	ws = new WebStore();
			return ReadTreeIll(id_agent, table, extension, comment, ws);
		}

		/// <summary>ツリー情報を読込み</summary>
		public ProdClientList ReadTreeIll(string id_agent, string table, string extension, string comment, WebStore Store)
		{
			// Runs three dependent query stages: the agent's households, then the head person of
			// each household, then one row query per head against the given table.
			ProdClientList			clients = new ProdClientList();

			/* Household 情報読込み */
			TableBasic			household_table = Store["Household"];
			TableBasic			person_table = Store["Person"];
			TableBasic			ill_table = Store[table];

			ArrayList			household_query = new ArrayList();
			household_query.Add(new QueryItem(
				household_table, 
				"ParentGuid = '" + SqlText(id_agent) + "' AND IsDeleted = 0", 
				"Node", 
				new string[] { "Stats" }));

			// Households are the agent's non-deleted rows, ordered by Node; "Stats" is passed in
			// the extra-columns array of the QueryItem.
			ArrayList			households = Store.Query(household_query);

			/* Household に依存するクエリ構築 */
			ArrayList		head_query = new ArrayList();
			// One head query per household. Relationship = 0 selects the head person, the same
			// value ClientWrite sets when it inserts a person.
			foreach (TableBasic t in households)
			{
				string		parent_guid = t.MyGuid;
				head_query.Add(new QueryItem(
					person_table, 
					"ParentGuid = '" + parent_guid + "' AND IsDeleted = 0 AND Relationship = 0", 
					"Relationship, Age DESC", 
					new string[] { "Photo" }));
			}

			ArrayList		heads = Store.Query(head_query);

			ArrayList		ill_query = new ArrayList();
			// Each head is added to clients inside this loop, before any rows are queried, so the
			// list holds all head items first and then all row items, not interleaved per head.
			foreach (TableBasic h in heads)
			{
				/* ツリー用クライアントリストに設定 */
				clients.Add(new ProdClientItem(h));

				/* クライアント情報読込み */
				string	where = 
						"ParentGuid = '" + 
						h.MyGuid + 
						"' AND IsDeleted = 0 AND Extension = '" + 
						SqlText(extension) + 
						"'";

				// The Comment condition is added only when the target table has a Comment field;
				// for other tables the comment argument is ignored.
				if (ill_table.FieldTest("Comment"))
				{
					where = where + " AND Comment = '" + SqlText(comment) + "'";
				}

				// 全銘柄表示のため、順番をCreateからActivityに変更
				string	order = "DateActivity DESC";

				ill_query.Add(new QueryItem(
					ill_table, 
					where, 
					order, 
					new string[] { "SourceFunds", "DataIn", "DataOut", "DataOptPrint", "TheCanvas", "TheGraphs" }));
			}

			// When no heads were found there is nothing to query, so the third stage is skipped
			// and an empty list is returned.
			if (ill_query.Count > 0)
			{
				ArrayList		rows = Store.Query(ill_query);

				foreach (TableBasic r in rows)
				{
					clients.Add(new ProdIllItem(r));
				}
			}
			return clients;
		}

		/// <summary>ツリー情報を読込み</summary>
		public ProdClientList ReadTreeIllDate(string id_agent, string table, string extension, string comment, TimeSpan span)
		{
			// Uses a fresh WebStore and forwards to the TimeSpan overload that takes a store.
			WebStore	ws = new WebStore();
			return ReadTreeIllDate(id_agent, table, extension, comment, span, ws);
		}

		/// <summary>ツリー情報を読込み</summary>
		public ProdClientList ReadTreeIllDate(string id_agent, string table, string extension, string comment, TimeSpan span, WebStore Store)
		{
			// The cutoff is midnight today minus span; for a span of seven days, rows must have
			// DateActivity later than the start of the day a week ago.
			DateTime		date = DateTime.Today - span;
			return ReadTreeIllDate(id_agent, table, extension, comment, date, Store);
		}

		/// <summary>ツリー情報を読込み</summary>
		public ProdClientList ReadTreeIllDate(string id_agent, string table, string extension, string comment, int months)
		{
			// Uses a fresh WebStore and forwards to the months overload that takes a store.
			WebStore	ws = new WebStore();
			return ReadTreeIllDate(id_agent, table, extension, comment, months, ws);
		}

		/// <summary>ツリー情報を読込み</summary>
		public ProdClientList ReadTreeIllDate(string id_agent, string table, string extension, string comment, int months, WebStore Store)
		{
			// Example: months = 3 sets the cutoff to today's date three calendar months back, via
			// AddMonths(-3).
			DateTime		date = DateTime.Today.AddMonths(-months);
			return ReadTreeIllDate(id_agent, table, extension, comment, date, Store);
		}

		/// <summary>ツリー情報を読込み</summary>
		public ProdClientList ReadTreeIllDate(string id_agent, string table, string extension, string comment, DateTime date)
		{
			// Uses a fresh WebStore and forwards to the overload that does the work.
			WebStore	ws = new WebStore();
			return ReadTreeIllDate(id_agent, table, extension, comment, date, ws);
		}

		/// <summary>ツリー情報を読込み</summary>
		public ProdClientList ReadTreeIllDate(string id_agent, string table, string extension, string comment, DateTime date, WebStore Store)
		{
			// Same three stages as ReadTreeIll, except that a head is included only if it owns at
			// least one row whose DateActivity is strictly after date.
			ProdClientList			clients = new ProdClientList();

			/* Household 情報読込み */
			TableBasic			household_table = Store["Household"];
			TableBasic			person_table = Store["Person"];
			TableBasic			ill_table = Store[table];

			ArrayList			household_query = new ArrayList();
			household_query.Add(new QueryItem(
				household_table, 
				"ParentGuid = '" + SqlText(id_agent) + "' AND IsDeleted = 0", 
				"Node", 
				new string[] { "Stats" }));

			ArrayList			households = Store.Query(household_query);

			/* Household に依存するクエリ構築 */
			ArrayList		head_query = new ArrayList();
			foreach (TableBasic t in households)
			{
				string		parent_guid = t.MyGuid;
				head_query.Add(new QueryItem(
					person_table, 
					"ParentGuid = '" + parent_guid + "' AND IsDeleted = 0 AND Relationship = 0", 
					"Relationship, Age DESC", 
					new string[] { "Photo" }));
			}

			ArrayList		heads = Store.Query(head_query);

			ArrayList		ill_query = new ArrayList();
			foreach (TableBasic h in heads)
			{
				/* 日付該当クライアントの存在確認 */
				ArrayList		counts = new ArrayList();
				// The count runs per head and is written with # date delimiters and yyyy-MM-dd
				// formatting. It does not apply the Comment condition, so a counted head can still
				// end up with no rows in the final list.
				counts.Add(new CountItem(
					table, 
					"MyGuid", 
					"ParentGuid = '" + 
					h.MyGuid + 
					"' AND IsDeleted = 0 AND Extension = '" + 
					SqlText(extension) + 
					"' AND DateActivity > #" + 
					date.ToString("yyyy-MM-dd") + 
					"#"
					));

				// Heads with a zero count are left out of clients entirely, and no row query is
				// built for them.
				if (Store.Count(counts) > 0)
				{
					/* ツリー用クライアントリストに設定 */
					clients.Add(new ProdClientItem(h));

					/* クライアント情報読込み */
					string	where = 
							"ParentGuid = '" + 
							h.MyGuid + 
							"' AND IsDeleted = 0 AND Extension = '" + 
							SqlText(extension) + 
							"' AND DateActivity > #" + 
							date.ToString("yyyy-MM-dd") + 
							"#";

					if (ill_table.FieldTest("Comment"))
					{
						where = where + " AND Comment = '" + SqlText(comment) + "'";
					}

					// 全銘柄表示のため、順番をCreateからActivityに変更
					string	order = "DateActivity DESC";

					ill_query.Add(new QueryItem(
						ill_table, 
						where, 
						order, 
						new string[] { "SourceFunds", "DataIn", "DataOut", "DataOptPrint", "TheCanvas", "TheGraphs" }));
				}
			}

			// Skips the row query when no head passed the date check.
			if (ill_query.Count > 0)
			{
				ArrayList		rows = Store.Query(ill_query);
				foreach (TableBasic r in rows)
				{
					clients.Add(new ProdIllItem(r));
				}
			}

			return clients;
		}

		/// <summary>クライアント情報を取得</summary>
		public Packet ClientRead(string id_household, string id_person)
		{
			// Convenience overload that creates its own WebStore.
			WebStore	ws = new WebStore();
			return ClientRead(id_household, id_person, ws);
		}

		/// <summary>クライアント情報を取得</summary>
		public Packet ClientRead(string id_household, string id_person, WebStore Store)
		{
			Packet		data_in = new Packet();
			int			locale_format = 0;

			// Builds the schema tree: non-deleted addresses, ordered by Type, hang off the
			// household root, alongside the single person selected by id_person; that person
			// carries its non-deleted phones and e-mails.
			BasicTreeSchema		root = new BasicTreeSchema();

			TableBasic				my_address = Store.GetTable("Address");
			BasicNodeSchema			my_address_schema = new BasicNodeSchema(my_address, "IsDeleted = 0", "Type");
			root.my_child.Add(my_address_schema);

			TableBasic				my_person = Store.GetTable("Person");
			BasicNodeSchema			my_person_schema = new BasicNodeSchema(my_person, "MyGuid = '" + SqlText(id_person) + "'", "Relationship, Age DESC");
			root.my_child.Add(my_person_schema);

			TableBasic				my_phone = Store.GetTable("Phone");
			BasicNodeSchema			my_phone_schema = new BasicNodeSchema(my_phone, "IsDeleted = 0", "Type");
			my_person_schema.my_child.Add(my_phone_schema);

			TableBasic				my_email = Store.GetTable("EMail");
			BasicNodeSchema			my_email_schema = new BasicNodeSchema(my_email, "IsDeleted = 0", "Address");
			my_person_schema.my_child.Add(my_email_schema);

			// Loads the tree rooted at id_household. The IDs stored below in data_in are the ones
			// ClientWrite later reads to decide between update and insert.
			BasicTreeData			home_data = Store.Tree(root, id_household);

			data_in["IDHousehold"] = id_household;

			BasicNodeData			person_data = home_data.FindNode(id_person);
			// If the person is not found, none of the person, phone or e-mail keys are set, and
			// ClientWrite will treat them as new records.
			if (person_data != null)
			{
				data_in["IDPerson"] = person_data.my_table.MyGuid;		// クライアントテーブルのIDが他の操作時の iD になる

				TablePerson.Pull(data_in, person_data.my_table, "Client");

				TablePerson.PullNotes(data_in, person_data.my_table, string.Empty);

				// Only the child returned by ChildPrimary is read; any other phones or e-mails are
				// not put into the packet.
				BasicNodeData	phone_data = person_data.ChildPrimary("Phone");
				if (phone_data != null)
				{
					data_in["IDPhone"] = phone_data.my_table.MyGuid;
					TablePhone.Pull(data_in, phone_data.my_table, "Client");
				}

				BasicNodeData	email_data = person_data.ChildPrimary("EMail");
				if (email_data != null)
				{
					data_in["IDEMail"] = email_data.my_table.MyGuid;
					TableEMail.Pull(data_in, email_data.my_table, "Client");
				}
			}

			// The address comes from the household, not the person, with locale_format fixed at 0.
			BasicNodeData			home_data_address = home_data.ChildPrimary("Address");
			if (home_data_address != null)
			{
				data_in["IDAddress"] = home_data_address.my_table.MyGuid;
				TableAddress.Pull(data_in, home_data_address.my_table, "Client", locale_format);
			}

			return data_in;
		}

		/// <summary>クライアント情報を保存</summary>
		public void ClientWrite(string my_signature, Packet data_person)
		{
			// Convenience overload that creates its own WebStore.
			WebStore	ws = new WebStore();
			ClientWrite(my_signature, data_person, ws);
		}

		/// <summary>クライアント情報を保存</summary>
		public void ClientWrite(string my_signature, Packet data_person, WebStore Store)
		{
			// 親テーブルの情報を取得
			string				parent_table = data_person.GetString("AgentTable");
			// AgentTable, AgentGuid and AgentTag are used only when a new household is inserted,
			// as its parent and in the log text.
			string				parent_guid = data_person.GetString("AgentGuid");
			string				parent_tag = data_person.GetString("AgentTag");

			// 各レコードの ID を取得
			string				id_household = data_person.GetString("IDHousehold");
			// An empty ID means the matching record does not exist yet and will be inserted; after
			// an insert the new GUID is written back into data_person.
			string				id_person = data_person.GetString("IDPerson");
			string				id_address = data_person.GetString("IDAddress");
			string				id_phone = data_person.GetString("IDPhone");
			string				id_email = data_person.GetString("IDEMail");

			// 顧客、電話、メール情報を取得
			string				person_first = data_person.GetString("ClientNameFirst");
			string				person_mi = data_person.GetString("ClientNameMiddle");
			string				person_last = data_person.GetString("ClientNameLast");

			int					person_sex = data_person.GetInt32("ClientSex");
			// DateTime(0) marks "no DOB"; the checks below use Ticks > 0 to tell a supplied date
			// from this default.
			DateTime			person_dob = new DateTime(0);
			if (data_person.TestValue("ClientDOB"))
				person_dob = data_person.GetDateTime("ClientDOB");
			int					person_age = data_person.GetInt32("ClientAge");
			int					person_life_exp_age = data_person.GetInt32("ClientLifeExpAge");

			UTF8Encoding		enc = new UTF8Encoding();
			// Notes come in as file bytes and are decoded as UTF-8 text.
			string					person_notes = enc.GetString(data_person.GetFile("Notes"));

			string							family = person_last;
			string							client = PersonName.NameFirst(person_first, person_mi);
			string							spouse = string.Empty;
			// spouse is always empty here, so the node is "Last" when there is no first or
			// middle name, and otherwise "Last, " followed by the NameFirst result with no " and
			// ".
			string							node = family;

			if (client.Length > 0 || spouse.Length > 0)
			{
				string			part = string.Empty;
				if (client.Length > 0 && spouse.Length > 0)
					part = " and ";

				node = node + ", " + client + part + spouse;
			}

			/* Household の保存 *****************************************************************/
			// テーブル初期化
			TableBasic				household_columns = Store["Household"].Clone(false);

			// 親 GUID があるか?
			if (id_household.Length > 0)
			{
				// あり．更新するかどうかをまずは確認．
				household_columns.MyGuid = id_household;
				Store.Read(household_columns);

				bool		update = false;

				// Comparisons are case-sensitive, so a change in letter case alone counts as a
				// change and triggers an update.
				if (string.Compare(household_columns["Family"].GetString(), family, false) != 0)
				{
					household_columns["Family"].MyData = family;
					update = true;
				}

				if (string.Compare(household_columns["Node"].GetString(), node, false) != 0)
				{
					household_columns["Node"].MyData = node;
					update = true;
				}

				if (update)
				{
					// Household changes are saved with Update, with no signature or log text,
					// unlike the person, address, phone and e-mail writes.
					Store.Update(household_columns);
				}
			}
			else
			{
				// なし．insert する．
				string		my_table = parent_table;
				string		my_guid = parent_guid;
				string		my_extension = parent_tag;

				// Extension is given a fixed value before New() is called; the person, address,
				// phone and e-mail inserts follow the same order.
				household_columns["Extension"].MyData = "TelnoVio";

				household_columns.New();
				household_columns.ParentTable		= my_table;
				household_columns.ParentGuid		= my_guid;
				household_columns["Family"].MyData	= family;
				household_columns["Node"].MyData	= node;

				// The log text has the form Add to "tag" {table=guid}, built from the agent
				// values.
				Store.Insert(household_columns, my_signature, "Add to \"" + my_extension + "\" {" + my_table + "=" + my_guid + "}");

				// レコード追加後，instance を更新しておく
				data_person["IDHousehold"] = household_columns.MyGuid;

				// 作成記録を Stats に保存
				BasicLogBook		log = household_columns.TheLogbook;
				// Reads the creation entry from the new row's logbook so its date and signature
				// can be copied into the household's Stats XML.
				BasicLogEntry		entry = log[log.IndexCreate];

				XmlDocument		add_doc = new XmlDocument();
				XmlElement		add_stats = add_doc.CreateElement("Stats");
				add_doc.AppendChild(add_stats);
				XmlElement		add = add_doc.CreateElement("Add");
				add_stats.AppendChild(add);
				add.SetAttribute("Date", entry.TheDate);
				add.SetAttribute("Signature", entry.TheSignature);

				household_columns["Stats"].MyData = add_doc.OuterXml;
				// A second write, because Stats needs the logbook created by the insert itself.
				Store.Update(household_columns);

				// 親プロファイルの Stats を更新
				TableBasic		profile_columns = Store["UserProfile"].Clone(false);
				// The profile row is looked up by parent_guid in UserProfile, whatever AgentTable
				// says.
				profile_columns.MyGuid = parent_guid;
				Store.Read(profile_columns);

				string	profile_stats = profile_columns["Stats"].GetString();
				// Profile stats are touched only when the profile already has a non-empty Stats
				// value.
				if (profile_stats.Length > 0)
				{
					XmlDocument		doc = new XmlDocument();
					doc.XmlResolver = null;
					// If the stored text is not valid XML, the exception is swallowed and the
					// document stays empty, so a new Stats root is created below and replaces the
					// old content when saved.
					try 
					{
						doc.LoadXml(profile_stats);
					}
					catch
					{
					}
					XmlElement		stats = doc["Stats"];
					if (stats == null)
					{
						stats = doc.CreateElement("Stats");
						doc.AppendChild(stats);
					}

					XmlElement		last = stats["LastAdd"];
					if (last == null)
					{
						last = doc.CreateElement("LastAdd");
						stats.AppendChild(last);
					}
					last.SetAttribute("Type", DataNetType.Join(household_columns.MyName, household_columns["Extension"].GetString()));
					last.SetAttribute("Node", household_columns["Node"].GetString());
					last.SetAttribute("Date", entry.TheDate);
					last.SetAttribute("Signature", entry.TheSignature);

					XmlElement		count = stats["Count"];
					if (count == null)
					{
						count = doc.CreateElement("Count");
						stats.AppendChild(count);
					}
					ArrayList		count_list = new ArrayList();
					count_list.Add(new CountItem(
								household_columns.MyName, 
								"MyGuid", 
								household_columns.WhereAll + " AND ParentGuid = '" + SqlText(household_columns.ParentGuid) + "'"
							));

					// Total is recounted from the store, counting households under the same parent
					// with the table's WhereAll condition, rather than incremented.
					int		total = Store.Count(count_list);

					count.SetAttribute("Total", total.ToString());

					string	profile_stats_new = doc.OuterXml;
					// The profile is written only if the rebuilt XML text differs from what was
					// stored.
					if (profile_stats_new != profile_stats)
					{
						profile_columns["Stats"].MyData = profile_stats_new;
						Store.Update(profile_columns);
					}
				}
			}

			/* Person の保存 ********************************************************************/
			// テーブル初期化
			TableBasic				person_columns = Store["Person"].Clone(false);

			// 親 GUID があるか?
			if (id_person.Length > 0)
			{
				// あり．更新するかどうかをまずは確認．
				person_columns.MyGuid = id_person;
				Store.Read(person_columns);

				bool	update = false;

				if (string.Compare(person_columns["NameFirst"].GetString(), person_first, false) != 0)
				{
					person_columns["NameFirst"].MyData = person_first;
					update = true;
				}

				if (string.Compare(person_columns["NameMiddle"].GetString(), person_mi, false) != 0)
				{
					person_columns["NameMiddle"].MyData = person_mi;
					update = true;
				}

				if (string.Compare(person_columns["NameLast"].GetString(), person_last, false) != 0)
				{
					person_columns["NameLast"].MyData = person_last;
					update = true;
				}

				// Node is rebuilt only when a name part changed; otherwise the stored Node is
				// kept.
				if (update)
				{
					// 表示用氏名(ソート用)
					person_columns["Node"].MyData = PersonName.NameFullReverse(person_first, person_mi, person_last);
				}

				if (person_columns["Sex"].GetInt32() != person_sex)
				{
					person_columns["Sex"].MyData = person_sex;
					update = true;
				}
				// HasDOB and DateBirth move together: no stored DOB plus a supplied date sets
				// both; a stored DOB with no supplied date resets HasDOB to 0 and clears
				// DateBirth; when both exist, only a different date is written.
				if (person_columns["HasDOB"].GetInt32() == 0)
				{
					if (person_dob.Ticks > 0)
					{
						person_columns["HasDOB"].MyData = 1;
						person_columns["DateBirth"].MyData = person_dob;
						update = true;
					}
				}
				else
				{
					if (person_dob.Ticks > 0)
					{
						if (person_columns["DateBirth"].GetDateTime() != person_dob)
						{
							person_columns["DateBirth"].MyData = person_dob;
							update = true;
						}
					}
					else
					{
						person_columns["HasDOB"].MyData = 0;
						person_columns["DateBirth"].MyData = null;
						update = true;
					}
				}
				if (person_columns["Age"].GetInt32() != person_age)
				{
					person_columns["Age"].MyData = person_age;
					update = true;
				}
				if (person_columns["LifeExpAge"].GetInt32() != person_life_exp_age)
				{
					person_columns["LifeExpAge"].MyData = person_life_exp_age;
					update = true;
				}

				if (string.Compare(person_columns["Notes"].GetString(), person_notes, false) != 0)
				{
					person_columns["Notes"].MyData = person_notes;
					update = true;
				}

				if (update)
				{
					Store.Write(person_columns, my_signature, "Update");
				}
			}
			else
			{
				// なし．insert する．
				string		my_table = household_columns.MyName;
				string		my_guid = household_columns.MyGuid;
				string		my_extension = "Household \"" + household_columns["Family"].GetString() + "\"";

				person_columns["Extension"].MyData = "TelnoVio";

				person_columns.New();
				person_columns.ParentTable			= my_table;
				person_columns.ParentGuid			= my_guid;
				person_columns["NameFirst"].MyData	= person_first;
				person_columns["NameMiddle"].MyData	= person_mi;
				person_columns["NameLast"].MyData	= person_last;
				person_columns["Node"].MyData		= PersonName.NameFullReverse(person_first, person_mi, person_last);
				person_columns["Sex"].MyData		= person_sex;
				if (person_dob.Ticks > 0)
				{
					person_columns["HasDOB"].MyData	= 1;
					person_columns["DateBirth"].MyData	= person_dob;
				}
				else
				{
					person_columns["HasDOB"].MyData	= 0;
				}
				person_columns["Age"].MyData		= person_age;
				person_columns["LifeExpAge"].MyData	= person_life_exp_age;
				person_columns["Notes"].MyData		= person_notes;
				// Relationship 0 marks the head person, which is what the ReadTreeIll queries
				// select.
				person_columns["Relationship"].MyData		= 0;

				Store.Insert(person_columns, my_signature, "Add to \"" + my_extension + "\" {" + my_table + "=" + my_guid + "}");

				// レコード追加後，instance を更新しておく
				data_person["IDPerson"] = person_columns.MyGuid;

			}
			// Written in both paths. ClientTag is the Node value: the rebuilt name on insert or
			// name change, otherwise the value read from the store.
			data_person["ClientTable"] = person_columns.MyName;
			data_person["ClientGuid"] = person_columns.MyGuid;
			data_person["ClientTag"] = person_columns["Node"].GetString();

			/* Address の保存 *******************************************************************/
			// Address の値を data_person から取得．内容を再整理
			string	m_address = data_person.GetString("ClientAddLine1");
			string	m_address2 = data_person.GetString("ClientAddLine2");

			if (m_address.Length == 0 && m_address2.Length == 0)
			{
				m_address = data_person.GetString("ClientAddress");
			}

			string	m_city = data_person.GetString("ClientCity");
			string	m_state_code = data_person.GetString("ClientStateCode");
			string	m_state_name = data_person.GetString("ClientStateName");
			string	m_country = data_person.GetString("ClientCountry");
			string	m_zip = data_person.GetString("ClientZip");

			// アドレスのテーブル初期化
			TableBasic				address_columns = Store["Address"].Clone(false);

			// 親 GUID があるか?
			if (id_address.Length > 0)
			{
				// あり．更新するかどうかをまずは確認．
				address_columns.MyGuid = id_address;
				// Each of the seven address fields is compared case-sensitively, and one Write is
				// issued only if any of them changed.
				Store.Read(address_columns);

				bool	update = false;

				if (string.Compare(address_columns["Address"].GetString(), m_address, false) != 0)
				{
					address_columns["Address"].MyData = m_address;
					update = true;
				}

				if (string.Compare(address_columns["Address2"].GetString(), m_address2, false) != 0)
				{
					address_columns["Address2"].MyData = m_address2;
					update = true;
				}

				if (string.Compare(address_columns["City"].GetString(), m_city, false) != 0)
				{
					address_columns["City"].MyData = m_city;
					update = true;
				}

				if (string.Compare(address_columns["StateCode"].GetString(), m_state_code, false) != 0)
				{
					address_columns["StateCode"].MyData = m_state_code;
					update = true;
				}

				if (string.Compare(address_columns["StateName"].GetString(), m_state_name, false) != 0)
				{
					address_columns["StateName"].MyData = m_state_name;
					update = true;
				}

				if (string.Compare(address_columns["Country"].GetString(), m_country, false) != 0)
				{
					address_columns["Country"].MyData = m_country;
					update = true;
				}

				if (string.Compare(address_columns["Zip"].GetString(), m_zip, false) != 0)
				{
					address_columns["Zip"].MyData = m_zip;
					update = true;
				}

				if (update)
				{
					Store.Write(address_columns, my_signature, "Update");
				}
			}
			else
			{
				// なし．insert する．
				string		my_table = household_columns.MyName;
				string		my_guid = household_columns.MyGuid;
				string		my_extension = "Household \"" + household_columns["Family"].GetString() + "\"";

				// New addresses are created under the household with IsPrimary false and Type
				// "Home".
				address_columns["Extension"].MyData = "TelnoVio";

				address_columns.New();
				address_columns.ParentTable				= my_table;
				address_columns.ParentGuid				= my_guid;
				address_columns["IsPrimary"].MyData		= false;
				address_columns["Type"].MyData			= "Home";
				address_columns["Address"].MyData		= m_address;
				address_columns["Address2"].MyData		= m_address2;
				address_columns["City"].MyData			= m_city;
				address_columns["StateCode"].MyData		= m_state_code;
				address_columns["StateName"].MyData		= m_state_name;
				address_columns["Country"].MyData		= m_country;
				address_columns["Zip"].MyData			= m_zip;

				Store.Insert(address_columns, my_signature, "Add to \"" + my_extension + "\" {" + my_table + "=" + my_guid + "}");

				// レコード追加後，instance を更新しておく
				data_person["IDAddress"] = address_columns.MyGuid;
			}

			/* Phone の保存 *********************************************************************/

			// Phone の値を data_person から取得．
			string	m_phone = data_person.GetString("ClientPhone");

			// The normalized number is stored next to the raw text, and both are compared on
			// update, so a change to either triggers a write.
			string	m_phone_normal = GenNormalize.Filter(m_phone, GenNormalizeChar.Phone);

			// 電話のテーブル初期化
			TableBasic				phone_columns = Store["Phone"].Clone(false);

			// An empty phone deletes the existing phone record if there is an ID, and clears
			// IDPhone. If there is no ID, nothing happens.
			if (m_phone.Length > 0)
			{
				// 値があるとき．guid があるか?
				if (id_phone.Length > 0)
				{
					// あり．更新するかどうかをまずは確認．
					phone_columns.MyGuid = id_phone;
					Store.Read(phone_columns);

					bool	update = false;

					if (string.Compare(phone_columns["MyNumber"].GetString(), m_phone, false) != 0)
					{
						phone_columns["MyNumber"].MyData = m_phone;
						update = true;
					}

					if (string.Compare(phone_columns["MyNumberNormal"].GetString(), m_phone_normal, false) != 0)
					{
						phone_columns["MyNumberNormal"].MyData = m_phone_normal;
						update = true;
					}

					if (update)
					{
						Store.Write(phone_columns, my_signature, "Update");
					}
				}
				else
				{
					// なし．insert する．
					string		my_table = person_columns.MyName;
					// New phones are parented to the person row saved above, and the person's Node
					// is used as the log tag.
					string		my_guid = person_columns.MyGuid;
					string		my_extension = person_columns["Node"].GetString();

					phone_columns["Extension"].MyData = "TelnoVio";

					phone_columns.New();
					phone_columns.ParentTable					= my_table;
					phone_columns.ParentGuid					= my_guid;
					phone_columns["IsPrimary"].MyData			= false;
					phone_columns["Type"].MyData				= "Home";
					phone_columns["MyNumber"].MyData			= m_phone;
					phone_columns["MyNumberNormal"].MyData		= m_phone_normal;

					Store.Insert(phone_columns, my_signature, "Add to \"" + my_extension + "\" {" + my_table + "=" + my_guid + "}");

					// レコード追加後，instance を更新しておく
					data_person["IDPhone"] = phone_columns.MyGuid;
				}
			}
			else
			{
				// 値がないとき．guid があるか?
				if (id_phone.Length > 0)
				{
					// あるとき．もともとあった．削除．
					phone_columns.MyGuid = id_phone;
					Store.Read(phone_columns);

					// The row is read before Delete so that the delete works on the loaded record.
					Store.Delete(phone_columns, my_signature, "Delete");

					// レコード削除後，instance を更新しておく
					data_person["IDPhone"] = string.Empty;
				}
			}

			/* EMail の保存 *********************************************************************/

			// EMail の値を data_person から取得．
			string				m_email = data_person.GetString("ClientEMail");

			// メールのテーブル初期化
			TableBasic				email_columns = Store["EMail"].Clone(false);

			// Same insert, update and delete rules as the phone, but only the Address field is
			// compared.
			if (m_email.Length > 0)
			{
				// 値があるとき．guid があるか?
				if (id_email.Length > 0)
				{
					// あり．更新するかどうかをまずは確認．
					email_columns.MyGuid = id_email;
					Store.Read(email_columns);

					bool	update = false;

					if (string.Compare(email_columns["Address"].GetString(), m_email, false) != 0)
					{
						email_columns["Address"].MyData = m_email;
						update = true;
					}

					if (update)
					{
						Store.Write(email_columns, my_signature, "Update");
					}
				}
				else
				{
					// なし．insert する．
					string		my_table = person_columns.MyName;
					// New e-mails are parented to the person row, with IsPrimary false.
					string		my_guid = person_columns.MyGuid;
					string		my_extension = person_columns["Node"].GetString();

					email_columns["Extension"].MyData = "TelnoVio";

					email_columns.New();
					email_columns.ParentTable				= my_table;
					email_columns.ParentGuid				= my_guid;
					email_columns["IsPrimary"].MyData		= false;
					email_columns["Address"].MyData			= m_email;

					Store.Insert(email_columns, my_signature, "Add to \"" + my_extension + "\" {" + my_table + "=" + my_guid + "}");

					// レコード追加後，instance を更新しておく
					data_person["IDEMail"] = email_columns.MyGuid;
				}
			}
			else
			{
				// 値がないとき．guid があるか?
				if (id_email.Length > 0)
				{
					// あるとき．もともとあった．削除．
					email_columns.MyGuid = id_email;
					Store.Read(email_columns);

					Store.Delete(email_columns, my_signature, "Delete");

					// レコード削除後，instance を更新しておく
					data_person["IDEMail"] = string.Empty;
				}
			}
		}

		private void LoadStateList() 
		{
			// Loads only once per instance; later calls reuse the cache even if the resource
			// changes.
			if (TheStateList == null)
			{
				TheStateList = new StateList();

				// 州リスト読込み
				try
				{
					ResLoad		res = new ResLoad();
					string		f = "StateList.Init";
					InitFile	init = new InitFile();
					init.FileText(res.LoadString(RName + "|" + f));

					// Entries from StateList.Init are applied through Override. If loading fails,
					// the exception is swallowed and the list keeps whatever the StateList
					// constructor produced.
					TheStateList.Override(init);
				}
				catch
				{
				}

				// Runs even when loading failed, so Default is always set; it is empty when
				// DefaultState cannot be read.
				TheStateList.Default = DefaultState;
			}
		}

		/// <summary>SQL 文字列リテラル用にエスケープ</summary>
		private static string SqlText(string s)
		{
			// Doubles single quotes for use inside a quoted SQL literal (for example "it's"
			// becomes "it''s"), and turns null into an empty string.
			return s == null ? string.Empty : s.Replace("'", "''");
		}
	}

}
