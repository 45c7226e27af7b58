/*
 * Load writes Markup to a uniquely named file in Temp.Bin and has WebProduct load it by that name.
 * It deletes the file even when loading fails, so each test gets a fresh ProdProfile. Filters
 * change that profile in place. Left lists the top-level records still in it, in markup order, and
 * Tree flattens a client list to one string to compare. The tree tests build rows under an agent
 * with Stores.Add. The module tests pass person, input and output packets to the modules that UL1
 * names.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using DataNetWeb;
using Library;
using Tests.Canvas;
using Tests.MelmeVex;
using Xunit;

namespace Tests.DataNetWeb
{
	using Canvas = global::Library.Canvas;

	/// <summary>
	/// The product side of the web calls: illustration trees over the web store, a profile of
	/// products and its filters, and the product modules (stubs/ProductModule in the bin folder).
	/// </summary>
	public class ProductTests
	{
		/// <summary>
		/// Three products built to split each filter. UL1 is open to all, uses Mode 0 ages 18 to
		/// 44, is flagged for CA but not NY, and carries Load, Interest and COI for ages 45 to 47.
		/// TERM10 is home office only and on sale from 2021-06-01 until 2025-01-01. It uses Mode 1
		/// ages 20 to 44, with NY's own 25 to 45, in CA and NY. ANN has no DateOn, ages 44 to 85,
		/// NY only, and names AnnuityCalc.
		/// </summary>
		private const string Markup =
			"<Profile>" +
			"<Record Name='UL1'><String Name='Index'>UL1</String><String Name='Company'>ACME</String>" +
			"<String Name='Class'>Life</String><String Name='Type'>UL</String><String Name='Name'>Flex Life</String>" +
			"<String Name='ObjCalc'>ProductModule</String><String Name='ObjGraph'>ProductModule</String>" +
			"<String Name='ObjPrint'>ProductModule</String><Decimal Name='Load'>0.05</Decimal><Decimal Name='Interest'>0.04</Decimal>" +
			"<DateTime Name='DateOn'>2020-01-01</DateTime>" +
			"<Record Name='Age()'><Int32 Name='IssueMin'>18</Int32><Int32 Name='IssueMax'>44</Int32><Int32 Name='Mode'>0</Int32></Record>" +
			"<Record Name='State()'><Int32 Name='CA'>1</Int32><Int32 Name='NY'>0</Int32></Record>" +
			"<Record Name='COI()'><Decimal Name='45'>1.20</Decimal><Decimal Name='46'>1.30</Decimal><Decimal Name='47'>1.45</Decimal></Record>" +
			"</Record>" +
			"<Record Name='TERM10'><String Name='Index'>TERM10</String><String Name='Company'>Zenith</String>" +
			"<String Name='Class'>Life</String><String Name='Type'>Term</String><Boolean Name='HomeOfficeOnly'>true</Boolean>" +
			"<DateTime Name='DateOn'>2021-06-01</DateTime><DateTime Name='DateOff'>2025-01-01</DateTime>" +
			"<Record Name='Age()'><Int32 Name='IssueMin'>20</Int32><Int32 Name='IssueMax'>44</Int32><Int32 Name='Mode'>1</Int32></Record>" +
			"<Record Name='StateSpecific(NY)'><Record Name='Age()'><Int32 Name='IssueMin'>25</Int32><Int32 Name='IssueMax'>45</Int32>" +
			"<Int32 Name='Mode'>1</Int32></Record></Record>" +
			"<Record Name='State()'><Int32 Name='CA'>1</Int32><Int32 Name='NY'>1</Int32></Record>" +
			"</Record>" +
			"<Record Name='ANN'><String Name='Index'>ANN</String><String Name='Company'>ACME</String>" +
			"<String Name='Class'>Annuity</String><String Name='Type'>Fixed</String><String Name='ObjCalc'>AnnuityCalc</String>" +
			"<Record Name='Age()'><Int32 Name='IssueMin'>44</Int32><Int32 Name='IssueMax'>85</Int32><Int32 Name='Mode'>0</Int32></Record>" +
			"<Record Name='State()'><Int32 Name='NY'>1</Int32></Record>" +
			"</Record>" +
			"</Profile>";

		/// <summary>
		/// The profile, loaded from a markup file beside the assembly as a caller names it.
		/// </summary>
		private static ProdProfile Load(WebProduct web)
		{
			// A fresh name keeps tests from sharing a file beside the assembly.
			string f = "Profile-" + Guid.NewGuid().ToString("N") + ".xml";
			File.WriteAllText(Path.Combine(Temp.Bin, f), Markup);
			try
			{
				return web.LoadProdMarkup(f);
			}
			finally
			{
				File.Delete(Path.Combine(Temp.Bin, f));
			}
		}

		/// <summary>
		/// The products left after a filter ran on a fresh profile.
		/// </summary>
		private static string Left(Action<WebProduct, ProdProfile> filter)
		{
			WebProduct web = new WebProduct();
			ProdProfile p = Load(web);
			filter(web, p);
			// An empty path lists the products at the top of the profile.
			return String.Join(",", p.ListRecord(""));
		}

		/// <summary>
		/// The clients of a tree with their illustrations: "Client[Ill,Ill];Client[]".
		/// </summary>
		private static string Tree(ProdClientList list)
		{
			return String.Join(";", list.Clients.Cast<ProdClientItem>().Select(c => c.Node + "[" + String.Join(",", c.Ills.Cast<ProdIllItem>().Select(i => i.Node)) + "]"));
		}

		[Fact]
		public void ReadTreeIllListsEachHeadsIllustrationsOfTheExtensionAndCommentAndReadTreeIllDateThoseAfterTheDate()
		{
			WebStore store = new WebStore();
			// Ten days back, so the dates around it, up to a day later, stay in the past.
			DateTime date = DateTime.Today.AddDays(-10);
			TableBasic agent = Stores.Add(store, "UserProfile", null);
			TableBasic h1 = Stores.Add(store, "Household", agent, "Node", "Adams");
			TableBasic h2 = Stores.Add(store, "Household", agent, "Node", "Baker");
			TableBasic h3 = Stores.Add(store, "Household", agent, "Node", "Cole", "IsDeleted", true);
			// Ann, with Relationship 0, is listed with her illustrations; Bob, with 1, is expected
			// not to be listed.
			TableBasic ann = Stores.Add(store, "Person", h1, "Node", "Ann", "Relationship", 0, "Age", 45);
			TableBasic bob = Stores.Add(store, "Person", h1, "Node", "Bob", "Relationship", 1, "Age", 47);
			TableBasic carl = Stores.Add(store, "Person", h2, "Node", "Carl", "Relationship", 0);
			// Dan is in a deleted household and is expected to be left out with his illustration.
			TableBasic dan = Stores.Add(store, "Person", h3, "Node", "Dan", "Relationship", 0);
			Stores.Add(store, "Illustration", ann, "Node", "I1", "Extension", "UL", "Comment", "A", "DateActivity", date.AddDays(-30));
			Stores.Add(store, "Illustration", ann, "Node", "I2", "Extension", "UL", "Comment", "A", "DateActivity", date.AddHours(1));
			Stores.Add(store, "Illustration", ann, "Node", "I3", "Extension", "UL", "Comment", "A", "DateActivity", date);
			Stores.Add(store, "Illustration", ann, "Node", "other comment", "Extension", "UL", "Comment", "B", "DateActivity", date.AddDays(1));
			Stores.Add(store, "Illustration", ann, "Node", "other extension", "Extension", "Term", "Comment", "A", "DateActivity", date.AddDays(1));
			Stores.Add(store, "Illustration", ann, "Node", "deleted", "Extension", "UL", "Comment", "A", "DateActivity", date.AddDays(1), "IsDeleted", true);
			Stores.Add(store, "Illustration", bob, "Node", "spouse", "Extension", "UL", "Comment", "A", "DateActivity", date.AddDays(1));
			Stores.Add(store, "Illustration", carl, "Node", "Carl B", "Extension", "UL", "Comment", "B", "DateActivity", date.AddDays(1));
			Stores.Add(store, "Illustration", dan, "Node", "Dan A", "Extension", "UL", "Comment", "A", "DateActivity", date.AddDays(1));
			WebProduct web = new WebProduct();

			ProdClientList all = web.ReadTreeIll(agent.MyGuid, "Illustration", "UL", "A", store);
			// Ann's illustrations are newest first: I2 an hour after date, I3 at date, I1 thirty
			// days before. Rows of another comment, another extension or marked deleted are
			// dropped, and Carl is listed with none.
			Assert.Equal("Ann[I2,I3,I1];Carl[]", Tree(all));
			ProdClientItem head = (ProdClientItem)all.Clients[0];
			Assert.Equal(ann.MyGuid, head.MyGuid);
			Assert.Equal(h1.MyGuid, head.ParentGuid);
			// The first illustration carries its own DateActivity, date plus an hour.
			Assert.Equal(date.AddHours(1), ((ProdIllItem)head.Ills[0]).DateActivity);

			// Strictly after the date; a head with only rows of other comments after it is listed bare.
			Assert.Equal("Ann[I2];Carl[]", Tree(web.ReadTreeIllDate(agent.MyGuid, "Illustration", "UL", "A", date, store)));
			// Two days on, no row of any head is after the date, so no head is listed at all.
			Assert.Equal("", Tree(web.ReadTreeIllDate(agent.MyGuid, "Illustration", "UL", "A", date.AddDays(2), store)));
		}

		[Fact]
		public void LoadProdMarkupReadsTheProductsAndEachFilterKeepsThoseThatMatch()
		{
			Assert.Equal("UL1,TERM10,ANN", Left((w, p) => { }));
			// Index names are matched without case.
			Assert.Equal("UL1,ANN", Left((w, p) => w.FilterIndex(p, "ul1,ANN")));
			Packet flags = new Packet();
			flags["UL1"] = false;
			flags["TERM10"] = true;
			// The packet keeps a product flagged true or not named at all, and drops one flagged
			// false.
			Assert.Equal("TERM10,ANN", Left((w, p) => w.FilterIndex(p, flags)));
			Assert.Equal("UL1,ANN", Left((w, p) => w.FilterCompany(p, "acme")));
			Assert.Equal("UL1,TERM10", Left((w, p) => w.FilterClass(p, "Life")));
			Assert.Equal("TERM10,ANN", Left((w, p) => w.FilterType(p, "Term,Fixed")));
			// ANN has no CA entry and is dropped; for NY, UL1's 0 drops it.
			Assert.Equal("UL1,TERM10", Left((w, p) => w.FilterState(p, "CA")));
			Assert.Equal("TERM10,ANN", Left((w, p) => w.FilterState(p, "NY")));
			// Without the home office's key only products open to all are left.
			Assert.Equal("UL1,ANN", Left((w, p) => w.FilterHomeOffice(p, false)));
			// A filter reads from the top and gives the caller's record back.
			Assert.Equal("UL1", Left((w, p) => { p.Root = "ANN"; w.FilterIndex(p, "UL1"); Assert.Equal("ANN", p.Root); p.Root = ""; }));
		}

		[Fact]
		public void DateFiltersKeepTheProductsOnSaleOnThePurchaseDateForTheClientsAge()
		{
			// On from DateOn, off from DateOff; no DateOn is never on sale.
			Assert.Equal("UL1,TERM10", Left((w, p) => w.FilterDOP(p, new DateTime(2021, 6, 1))));
			Assert.Equal("UL1", Left((w, p) => w.FilterDOP(p, new DateTime(2025, 1, 1))));
			// 44 at the last birthday, 45 at the nearest; both bounds hold.
			DateTime dop = new DateTime(2024, 3, 1);
			DateTime dob = new DateTime(1979, 8, 15);
			// Born 1979-08-15, the client turned 44 on 2023-08-15 and, six and a half months on,
			// is nearer 45. UL1 and ANN use Mode 0 and take 44, inside 18 to 44 and 44 to 85.
			// TERM10 uses Mode 1 and takes 45, above its 44.
			Assert.Equal("UL1,ANN", Left((w, p) => w.FilterDOB(p, dop, dob)));
			// CA has no ages of its own, so the general ranges decide.
			Assert.Equal("UL1,ANN", Left((w, p) => w.FilterDOB(p, dop, dob, "CA")));
			// NY's own range, 25 to 45, admits 45, so TERM10 stays.
			Assert.Equal("UL1,TERM10,ANN", Left((w, p) => w.FilterDOB(p, dop, dob, "NY")));
		}

		[Fact]
		public void GetAgeRangeSpansTheProductsLeftAndTheirStatesAges()
		{
			WebProduct web = new WebProduct();
			ProdProfile p = Load(web);
			int min = -1, max = -1;
			web.GetAgeRange(p, ref min, ref max);
			// UL1's 18 is the lowest minimum and ANN's 85 the highest maximum; the -1 starting
			// values are replaced.
			Assert.Equal(new[] { 18, 85 }, new[] { min, max });
			web.FilterIndex(p, "TERM10");
			web.GetAgeRange(p, ref min, ref max, "NY");
			// Only TERM10 is left; NY uses its own 25 to 45, which replace the 18 to 85 from the
			// call before.
			Assert.Equal(new[] { 25, 45 }, new[] { min, max });
			web.GetAgeRange(p, ref min, ref max, "CA");
			// CA has no ages of its own, so TERM10's general 20 to 44 are returned.
			Assert.Equal(new[] { 20, 44 }, new[] { min, max });
			// With no products left the range stays as given.
			web.FilterIndex(p, "none");
			web.GetAgeRange(p, ref min, ref max);
			Assert.Equal(new[] { 20, 44 }, new[] { min, max });
		}

		[Fact]
		public void LoadProdResourceReadsTheProfileOfAResourceEntry()
		{
			string f = "Profile-" + Guid.NewGuid().ToString("N") + ".res";
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<Resource><Entry Name='Products'/></Resource>");
			doc.DocumentElement["Entry"].InnerText = Markup;
			doc.Save(Path.Combine(Temp.Bin, f));
			try
			{
				// The name is the file and, after the bar, the entry whose text holds the markup.
				ProdProfile p = new WebProduct().LoadProdResource(f + "|Products");
				Assert.Equal(new[] { "UL1", "TERM10", "ANN" }, p.ListRecord(""));
				// Sub-records list in markup order, and DateOff comes back typed as a DateTime.
				Assert.Equal(new[] { "Age()", "StateSpecific(NY)", "State()" }, p.ListRecord("TERM10"));
				Assert.Equal(new DateTime(2025, 1, 1), p.GetData("TERM10.DateOff"));
			}
			finally
			{
				File.Delete(Path.Combine(Temp.Bin, f));
			}
		}

		[Fact]
		public void TheProductsModulesCalculateGraphAndPrintTheIllustration()
		{
			WebProduct web = new WebProduct();
			ProdProfile p = Load(web);
			p.Root = "UL1";
			Packet person = new Packet();
			person["ClientNameFirst"] = "Ann";
			person["ClientNameLast"] = "Smith";
			person["ClientAge"] = 45;
			Packet data_in = new Packet();
			data_in["Face"] = 100000m;
			data_in["Premium"] = 1000m;
			data_in["Years"] = 3;
			Packet data_out = new Packet();

			web.InvokeCalc(p, person, data_in, data_out, "Values");
			// The figures fit this arithmetic on UL1's values: last value plus premium less the 5%
			// load, less the age's COI rate times 100 (face per thousand), grown by 4%. Year one:
			// (950 − 120) × 1.04 = 863.20. Year two: (863.20 + 950 − 130) × 1.04 = 1750.528, shown
			// as 1750.53.
			Assert.Equal(new object[] { 863.20m, 1750.53m, 2657.75m }, data_out.PullArrayList("Value").ToArray());

			Packet option = new Packet();
			option["Series"] = "Value";
			Graph g = new Graph();
			web.InvokeGraph(p, person, data_in, data_out, option, g);
			Assert.Equal("Flex Life: Value", g.GetString("Title"));
			Assert.Equal(3, g.SizeArray("Points"));
			// Point 0 is at the client's age 45, so point 1 has X 46; Top is the largest value,
			// 2657.75.
			Assert.Equal(46, g.GetPacket("Points", 1).GetInt32("X"));
			Assert.Equal(2657.75m, g.GetDecimal("Top"));

			option["Every"] = 2;
			Canvas c = new Canvas();
			c.Reset("", 8 * 1440, 6 * 1440);
			c.FontName = "DejaVu Sans";
			web.InvokePrint(p, person, data_in, data_out, option, c);
			string page = Paper.PdfPages(c)[0];
			// With Every 2, only every second year is printed: the first Age line is 46, with the
			// second value, and 47 is left out.
			Assert.StartsWith("Flex Life\nPrepared for Ann Smith, age 45\nFace 100,000.00, premium 1,000.00 a year\nAge 46: 1,750.53", page);
			Assert.DoesNotContain("Age 47", page);
		}

		[Fact]
		public void AModuleFailsWhereItIsMissing()
		{
			WebProduct web = new WebProduct();
			ProdProfile p = Load(web);
			p.Root = "ANN";
			Exception e = Assert.ThrowsAny<Exception>(() => web.InvokeCalc(p, new Packet(), new Packet(), new Packet(), "Values"));
			// ANN's ObjCalc names a module that cannot be loaded, and the error names its file,
			// AnnuityCalc.DLL.
			Assert.Contains("AnnuityCalc.DLL", e.Message);
		}
	}
}
