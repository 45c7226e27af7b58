using System;
using System.Text;
using DataNetWeb;
using Library;

namespace DataNetWebExample
{
	/// <summary>
	/// Does a web page's part for a client: adds an agent to the web store (DataNetWeb.db beside
	/// the program), writes a client of the agent with ClientWrite, reads it back with ClientRead
	/// and prints the packet read.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			WebStore store = new WebStore();
			TableBasic agent = store.GetTable("UserProfile");
			agent.New();
			agent["NameFirst"].MyData = "Ann";
			agent["NameLast"].MyData = "Agent";
			store.Insert(agent, store.Signature, "Add");

			Packet client = new Packet();
			client["AgentTable"] = agent.MyName;
			client["AgentGuid"] = agent.MyGuid;
			client["AgentTag"] = "Agent, Ann";
			client["ClientNameFirst"] = "John";
			client["ClientNameMiddle"] = "Quincy";
			client["ClientNameLast"] = "Smith";
			client["ClientSex"] = 1;
			client["ClientDOB"] = new DateTime(1980, 5, 6);
			client["ClientLifeExpAge"] = 85;
			client["ClientAddLine1"] = "1 Main St";
			client["ClientCity"] = "Springfield";
			client["ClientStateCode"] = "IL";
			client["ClientStateName"] = "Illinois";
			client["ClientCountry"] = "USA";
			client["ClientZip"] = "62701";
			client["ClientPhone"] = "(555) 010-2030";
			client["ClientEMail"] = "john.smith@example.com";
			client["Notes"] = Encoding.UTF8.GetBytes("Call after six.");

			WebProduct web = new WebProduct();
			web.ClientWrite(store.Signature, client);
			Packet read = web.ClientRead(client.GetString("IDHousehold"), client.GetString("IDPerson"));
			Console.WriteLine("<Packet>\r\n" + read.MarkupOut(true) + "</Packet>");
		}
	}
}
