/*
 * Each test builds rows in a fresh WebStore with Stores.Add, each row given its parent row. It
 * then calls WebPerson or WebProduct and checks the returned tree or packet, or rereads rows with
 * Stores.Rows. Client gives the caller's packet for one client of an agent. The AutoStoreResolve
 * tests call it several times. A repeat call must find the stored person and update it rather than
 * add a household. A change of name, birth date or age must add one. ClientWrite fills the packet
 * it is given with the row IDs that ClientRead then needs.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;
using DataNetCommon;
using DataNetWeb;
using Library;
using Tests.MelmeVex;
using Xunit;

namespace Tests.DataNetWeb
{
	/// <summary>
	/// The person side of the web calls over the web store: trees and packets of a client,
	/// clients found or added, written and read back, and the states.
	/// </summary>
	public class PersonTests
	{
		/// <summary>
		/// The birth date shared by Client and the stored person, so a client packet can match a
		/// stored row; AddDays(1) on it gives a client that must not match.
		/// </summary>
		private static readonly DateTime Dob = new DateTime(1980, 5, 6);

		/// <summary>
		/// A client of the agent as a caller hands it in.
		/// </summary>
		private static Packet Client(TableBasic agent, string first, string middle, string last)
		{
			// The agent keys tie the client to the agent row. The formatted phone is expected to
			// be stored as the digits 5550102030 in MyNumberNormal.
			Packet p = new Packet();
			p["AgentTable"] = agent.MyName;
			p["AgentGuid"] = agent.MyGuid;
			p["AgentTag"] = "Ann Agent";
			p["ClientNameFirst"] = first;
			p["ClientNameMiddle"] = middle;
			p["ClientNameLast"] = last;
			p["ClientSex"] = 1;
			p["ClientDOB"] = Dob;
			p["ClientAddLine1"] = "1 Main St";
			p["ClientCity"] = "Springfield";
			p["ClientStateCode"] = "IL";
			p["ClientStateName"] = "Illinois";
			p["ClientCountry"] = "USA";
			p["ClientZip"] = "62701";
			p["ClientPhone"] = "(555) 010-2030";
			p["ClientEMail"] = "john@example.com";
			return p;
		}

		[Fact]
		public void ReadTreeHoldsTheOneHouseholdAndPersonAndMakePacketTheirPrimaryRows()
		{
			WebStore store = new WebStore();
			TableBasic agent = Stores.Add(store, "UserProfile", null, "NameFirst", "Ann", "NameLast", "Agent");
			TableBasic home = Stores.Add(store, "Household", agent, "Family", "Smith");
			// A second household of the same agent, which the tree is expected to leave out
			// because guid names only home.
			Stores.Add(store, "Household", agent, "Family", "Other");
			Stores.Add(store, "Address", home, "Address", "1 Main St", "City", "Springfield", "StateCode", "IL", "Country", "USA", "Zip", "62701");
			TableBasic person = Stores.Add(store, "Person", home, "NameFirst", "John", "NameMiddle", "Quincy", "NameLast", "Smith", "Sex", 1, "HasDOB", 1, "DateBirth", Dob);
			TableBasic spouse = Stores.Add(store, "Person", home, "NameFirst", "Jane", "NameLast", "Smith", "Relationship", 1);
			Stores.Add(store, "Phone", spouse, "MyNumber", "555-9999");
			Stores.Add(store, "Phone", person, "MyNumber", "555-0001");
			// Of John's two phones, only this one, flagged IsPrimary, is expected in ClientPhone.
			Stores.Add(store, "Phone", person, "MyNumber", "555-0002", "IsPrimary", true);
			Stores.Add(store, "EMail", person, "Address", "john@example.com");
			// The deleted Card is expected to be skipped, so the Passport fills ClientIDType and
			// ClientIDNumber.
			Stores.Add(store, "Identification", person, "Type", "Card", "Number", "C1", "IsDeleted", true);
			Stores.Add(store, "Identification", person, "Type", "Passport", "Number", "X123");
			GuidPerson guid = new GuidPerson();
			guid.id_user = agent.MyGuid;
			guid.id_household = home.MyGuid;
			guid.id_person = person.MyGuid;

			BasicTreeData tree = new WebPerson().ReadTree(guid, store);
			// Assert.Single checks that the agent is the only child of the tree and the household
			// the only child under it.
			BasicNodeData root = (BasicNodeData)Assert.Single(tree.my_child);
			Assert.Equal(agent.MyGuid, root.my_table.MyGuid);
			BasicNodeData household = (BasicNodeData)Assert.Single(root.my_child);
			// The household's two children must be the address and John; Jane is absent, so the
			// tree holds only the person that guid names.
			Assert.Equal(2, household.my_child.Count);
			Assert.Null(tree.FindNode(spouse.MyGuid));

			// This overload builds the packet from the tree already read rather than from the
			// store.
			Packet p = new WebPerson().MakePacket(guid, tree);
			Assert.Equal("Website", p["MySignature"]);
			Assert.Equal("Ann Agent", p["AgentName"]);
			// Quincy is cut to its initial, giving last name, first name and initial.
			Assert.Equal("Smith, John Q.", p["ClientNameReverse"]);
			Assert.Equal(Dob, p["ClientDOB"]);
			// The locale joins city, state code, country and zip with commas.
			Assert.Equal("Springfield, IL, USA, 62701", p["ClientLocale"]);
			Assert.Equal("555-0002", p["ClientPhone"]);
			Assert.Equal("john@example.com", p["ClientEMail"]);
			Assert.Equal("Passport", p["ClientIDType"]);
			Assert.Equal("X123", p["ClientIDNumber"]);

			// A household and person not found: their rows are left out.
			guid.id_household = guid.id_person = Guid.NewGuid().ToString();
			// guid now names no household or person. This overload reads the store directly and
			// still fills the agent's name.
			p = new WebPerson().MakePacket(guid, store);
			Assert.Equal("Ann Agent", p["AgentName"]);
			Assert.False(p.TestValue("ClientNameReverse") || p.TestValue("ClientLocale"));
		}

		[Fact]
		public void AutoStoreResolveAddsTheHouseholdOnceAndThenFindsTheClient()
		{
			WebStore store = new WebStore();
			// Stats starts as an empty element so that the call can record the addition in it.
			TableBasic agent = Stores.Add(store, "UserProfile", null, "Stats", "<Stats/>");
			Packet client = Client(agent, "John", "", "Smith");
			Packet data_in = new Packet();
			data_in["SpouseName"] = "Jane Smith";
			data_in["SpouseNameFirst"] = "Jane";
			data_in["SpouseNameLast"] = "Smith";
			data_in["SpouseSex"] = 2;
			data_in["SpouseAge"] = 41;

			// No household exists yet, so this call adds one; the spouse fields in data_in add
			// Jane, giving two persons and a Node of Smith, John and Jane.
			TableBasic person = new WebPerson().AutoStoreResolve("Tester", client, data_in, store);
			// The returned person row's Tag carries the guids of the rows found or added.
			GuidPerson guid = (GuidPerson)person.Tag;
			TableBasic home = (TableBasic)Assert.Single(Stores.Rows(store, "Household", agent.MyGuid, "rowid"));
			Assert.Equal(guid.id_household, home.MyGuid);
			Assert.Equal("Smith, John and Jane", home["Node"].GetString());
			Assert.Equal(2, Stores.Rows(store, "Person", home.MyGuid, "rowid").Count);
			Assert.Single(Stores.Rows(store, "Address", home.MyGuid, "rowid"));
			Assert.Equal("5550102030", ((TableBasic)Assert.Single(Stores.Rows(store, "Phone", person.MyGuid, "rowid")))["MyNumberNormal"].GetString());
			Assert.Single(Stores.Rows(store, "EMail", person.MyGuid, "rowid"));
			// The agent row is reread because the call rewrote its Stats field; the last
			// addition's type and a total of 1 are expected there.
			TableBasic profile = Stores.Reread(store, agent);
			XmlDocument stats = new XmlDocument();
			stats.LoadXml(profile["Stats"].GetString());
			Assert.Equal("Household.TelnoVio", stats.SelectSingleNode("/Stats/LastAdd/@Type").Value);
			Assert.Equal("1", stats.SelectSingleNode("/Stats/Count/@Total").Value);

			client["ClientNameMiddle"] = "Quincy";
			// 555.010.2030 strips to the same digits as (555) 010-2030. The one phone row is
			// expected to take the new text, with no second row added.
			client["ClientPhone"] = "555.010.2030";
			TableBasic again = new WebPerson().AutoStoreResolve("Tester", client, data_in, store);
			Assert.Equal(person.MyGuid, again.MyGuid);
			Assert.Single(Stores.Rows(store, "Household", agent.MyGuid, "rowid"));
			// The person found is updated in place with the middle name the first call lacked.
			Assert.Equal("Quincy", again["NameMiddle"].GetString());
			Assert.Equal("555.010.2030", ((TableBasic)Assert.Single(Stores.Rows(store, "Phone", person.MyGuid, "rowid")))["MyNumber"].GetString());
			Assert.Single(Stores.Rows(store, "Address", home.MyGuid, "rowid"));
			Assert.Single(Stores.Rows(store, "EMail", person.MyGuid, "rowid"));
		}

		[Fact]
		public void AutoStoreResolveMatchesNameSexAndBirthDateOrAge()
		{
			WebStore store = new WebStore();
			TableBasic agent = Stores.Add(store, "UserProfile", null);
			WebPerson web = new WebPerson();
			Packet none = new Packet();
			string john = web.AutoStoreResolve("Tester", Client(agent, "John", "Quincy", "Smith"), none, store).MyGuid;

			// J with no middle name and SMITH in capitals still finds John Quincy Smith. A first
			// initial, the case of the last name and a missing middle are expected not to block
			// the match.
			Assert.Equal(john, web.AutoStoreResolve("Tester", Client(agent, "J", "", "SMITH"), none, store).MyGuid);
			Packet other_dob = Client(agent, "John", "Quincy", "Smith");
			other_dob["ClientDOB"] = Dob.AddDays(1);
			// A birth date one day off makes a new client.
			Assert.NotEqual(john, web.AutoStoreResolve("Tester", other_dob, none, store).MyGuid);
			Assert.NotEqual(john, web.AutoStoreResolve("Tester", Client(agent, "Mary", "", "Smith"), none, store).MyGuid);
			// Three households: John's, the one added for the other birth date, and Mary's.
			Assert.Equal(3, Stores.Rows(store, "Household", agent.MyGuid, "rowid").Count);

			Packet by_age = Client(agent, "Bob", "", "Jones");
			by_age.DropValue("ClientDOB");
			// Without ClientDOB, the age is matched instead: 50 again finds Bob, 51 does not.
			by_age["ClientAge"] = 50;
			string bob = web.AutoStoreResolve("Tester", by_age, none, store).MyGuid;
			Assert.Equal(bob, web.AutoStoreResolve("Tester", by_age, none, store).MyGuid);
			by_age["ClientAge"] = 51;
			Assert.NotEqual(bob, web.AutoStoreResolve("Tester", by_age, none, store).MyGuid);

			// A client with an empty last name is refused with an exception.
			Assert.Throws<Exception>(() => web.AutoStoreResolve("Tester", Client(agent, "Al", "", ""), none, store));
		}

		[Fact]
		public void ClientWriteStoresTheClientClientReadGivesItBackAndAnEmptyPhoneOrEMailRemovesIt()
		{
			WebStore store = new WebStore();
			TableBasic agent = Stores.Add(store, "UserProfile", null);
			Packet client = Client(agent, "John", "Quincy", "Smith");
			client["ClientAddLine2"] = "Apt 2";
			client["ClientLifeExpAge"] = 85;
			client["Notes"] = Encoding.UTF8.GetBytes("Call after six.");
			WebProduct web = new WebProduct();

			// ClientWrite sets IDHousehold, IDPerson and the other ID keys in client, and the read
			// below needs them.
			web.ClientWrite("Tester", client, store);
			Packet read = web.ClientRead(client.GetString("IDHousehold"), client.GetString("IDPerson"), store);
			foreach (string key in new string[] { "IDHousehold", "IDPerson", "IDAddress", "IDPhone", "IDEMail",
				"ClientNameFirst", "ClientNameMiddle", "ClientNameLast", "ClientSex", "ClientDOB", "ClientLifeExpAge",
				"ClientAddLine1", "ClientAddLine2", "ClientCity", "ClientStateCode", "ClientStateName", "ClientCountry", "ClientZip",
				"ClientPhone", "ClientEMail" })
			{
				// Each key compares as a string, so date, sex and life expectancy must come back
				// with the text they were written with.
				Assert.Equal(client.GetString(key), read.GetString(key));
			}
			// Notes are stored as bytes and come back through GetFile.
			Assert.Equal("Call after six.", Encoding.UTF8.GetString(read.GetFile("Notes")));

			read["ClientPhone"] = string.Empty;
			read["ClientEMail"] = string.Empty;
			read["ClientCity"] = "Chicago";
			web.ClientWrite("Tester", read, store);
			// An empty phone and email remove their rows and clear their IDs in the packet that
			// was written.
			Assert.Equal(string.Empty, read["IDPhone"]);
			Assert.Equal(string.Empty, read["IDEMail"]);
			Packet again = web.ClientRead(client.GetString("IDHousehold"), client.GetString("IDPerson"), store);
			Assert.Equal("Chicago", again["ClientCity"]);
			Assert.False(again.TestValue("ClientPhone") || again.TestValue("IDPhone") || again.TestValue("ClientEMail") || again.TestValue("IDEMail"));
			Assert.Empty(Stores.Rows(store, "Phone", client.GetString("IDPerson"), "rowid"));
			// The second write updates the client rather than adding a household.
			Assert.Single(Stores.Rows(store, "Household", agent.MyGuid, "rowid"));
		}

		[Fact]
		public void StatesComeFromTheResourceFileAndTheListIsTheCallersCopy()
		{
			WebProduct web = new WebProduct();
			StateList states = web.GetStateList();
			// The list is read with 51 entries and CA as its default, which DefaultState also
			// gives.
			Assert.Equal(51, states.States.Count);
			Assert.Equal("CA", states.Default);
			Assert.Equal("CA", web.DefaultState);
			// Code lookup ignores case; an unknown code gives an empty string.
			Assert.Equal("New York", web.GetStateName("ny"));
			Assert.Equal(string.Empty, web.GetStateName("XX"));

			states.States.Clear();
			// Clearing the returned list leaves the next call's list whole, so each call hands out
			// its own copy.
			Assert.Equal(51, web.GetStateList().States.Count);
			Assert.Equal(string.Empty, web.UnlockPass);
		}
	}
}
