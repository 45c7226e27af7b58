/*
 * Finds, creates and reads the person records that belong to one user account, through a WebStore.
 * ReadTree builds a schema tree with the household (addresses below it) and the person (phones,
 * emails and identifications below it). It runs that tree under the user's guid and places the
 * result under the user's profile node. MakePacket flattens that tree into a Packet, one section
 * per record kind, and skips any section whose node is missing. AutoStoreResolve matches an
 * incoming client to an existing person or creates the household, person and spouse, then adds or
 * updates the address, phone and email. Each overload that takes no WebStore opens its own.
 */
using System;
using System.Text;
using System.Xml;
using System.Collections;

using Library;
using DataNetCommon;
using MelmeVex;

namespace DataNetWeb
{
	/// <summary>
	/// An instance caches the locale format after its first MakePacket call, so reusing one
	/// instance avoids reloading the resource.
	/// </summary>
	public class WebPerson
	{

		// ---( private )-----------------------------
		private string RPath;
		/// <summary>
		/// Resource name prefix: the assembly's RPath followed by DataNetWeb.RFile, used as
		/// "RName|Section" in LoadLocaleFormat.
		/// </summary>
		private string RName;
		/// <summary>
		/// -1 means not loaded yet; LoadLocaleFormat replaces it with the configured value.
		/// </summary>
		private int LocaleFormat;

		// constructor
		public WebPerson()
		{
			// RPath comes from AssemblyInfo, so every instance in the same assembly builds the
			// same RName.
			AssemblyInfo my_info = new AssemblyInfo();
			RPath = my_info.RPath;
			RName = RPath + DataNetWeb.RFile;
			LocaleFormat = -1;
		}



	// *** complete data ***

		public BasicTreeData ReadTree(GuidPerson guid)
		{
			// The store is created per call, so repeated calls do not share one store.
			WebStore Store = new WebStore();
			return ReadTree(guid, Store);
		}



		/// <summary>
		/// Returns a tree whose only top child is the user's profile node; the household and person
		/// rows hang beneath it, so callers find any of them with FindNode by guid.
		/// </summary>
		public BasicTreeData ReadTree(GuidPerson guid, WebStore Store)
		{
			// *** schema ***

			// identity
			TableBasic my_schema_table = Store.GetTable("UserProfile").Clone(false);
			my_schema_table.MyGuid = guid.id_user;
			Store.Read(my_schema_table);

			BasicNodeData my_schema_node = new BasicNodeData(my_schema_table);

			BasicTreeSchema my_schema_tree = new BasicTreeSchema();

			// household
			TableBasic my_table = Store.GetTable("Household");
			// A null household id becomes an empty string before escaping, so the filter is always
			// well formed and then matches the guid ''.
			BasicNodeSchema my_node = new BasicNodeSchema(my_table, "MyGuid = '" + SQLEscape.Out(guid.id_household ?? String.Empty) + "'", "Node");
			my_schema_tree.my_child.Add(my_node);

			// address
			my_table = Store.GetTable("Address");
			// Addresses are filtered only by IsDeleted; the tree nesting ties them to the
			// household, and they are ordered by Type.
			BasicNodeSchema my_address_node = new BasicNodeSchema(my_table, "IsDeleted = 0", "Type");
			my_node.my_child.Add(my_address_node);

			// person
			my_table = Store.GetTable("Person");
			// Only the requested person is read; the order puts lower Relationship values first,
			// then the oldest Age.
			BasicNodeSchema my_person_node = new BasicNodeSchema(my_table, "MyGuid = '" + SQLEscape.Out(guid.id_person ?? String.Empty) + "'", "Relationship, Age DESC");
			my_node.my_child.Add(my_person_node);

			// phone
			my_table = Store.GetTable("Phone");
			BasicNodeSchema my_phone_node = new BasicNodeSchema(my_table, "IsDeleted = 0", "Type");
			my_person_node.my_child.Add(my_phone_node);

			// email
			my_table = Store.GetTable("EMail");
			BasicNodeSchema my_email_node = new BasicNodeSchema(my_table, "IsDeleted = 0", "Address");
			my_person_node.my_child.Add(my_email_node);

			// identification
			my_table = Store.GetTable("Identification");
			BasicNodeSchema my_id_node = new BasicNodeSchema(my_table, "IsDeleted = 0", "Type");
			my_person_node.my_child.Add(my_id_node);



			// The whole schema runs under id_user as the root guid, so only records under that
			// user are returned.
			BasicTreeData my_data = Store.Tree(my_schema_tree, guid.id_user);

			// The query results replace the profile node's children, which makes the profile node
			// the parent of the household rows.
			my_schema_node.my_child = my_data.my_child;

			BasicTreeData my_complete = new BasicTreeData();
			my_complete.my_child.Add(my_schema_node);

			return my_complete;
		}



		public Packet MakePacket(GuidPerson guid)
		{
			WebStore Store = new WebStore();

			return MakePacket(guid, Store);
		}



		public Packet MakePacket(GuidPerson guid, WebStore Store)
		{
			BasicTreeData my_data = ReadTree(guid, Store);

			return MakePacket(guid, my_data);
		}



		/// <summary>
		/// Fills a Packet from a tree shaped like ReadTree's output; each section is skipped when
		/// its node is not in the tree.
		/// </summary>
		public Packet MakePacket(GuidPerson guid, BasicTreeData my_data)
		{
			Packet my_packet = new Packet();
			// This must run before the Pull calls below, because TableUser.Pull and
			// TableAddress.Pull receive LocaleFormat.
			LoadLocaleFormat();

			string MySignature;


			// *** identity ***

			MySignature = "Website";
			// The identity keys are preset to the literal "Website" before the profile row, if
			// found, is pulled into the packet.
			my_packet["MySignature"] = MySignature;
			my_packet["MyName"] = MySignature;
			my_packet["MyNameReverse"] = MySignature;

			BasicNodeData my_node = my_data.FindNode(guid.id_user);
			if (my_node != null)
			{
				TableBasic my_table = my_node.my_table;
				TableUser.Pull(my_packet, my_table, LocaleFormat);
			}


			// *** person ***

			my_node = my_data.FindNode(guid.id_person);
			// The person node is kept because my_node is reused by the later sections, which read
			// the person's children.
			BasicNodeData my_person_node = my_node;
			if (my_node != null)
			{
				TableBasic my_table = my_node.my_table;
				TablePerson.Pull(my_packet, my_table, "Client");
				TablePerson.PullNotes(my_packet, my_table, "");
			}


			// *** address ***

			my_node = my_data.FindNode(guid.id_household)?.ChildPrimary("Address");
			if (my_node != null)
			{
				TableBasic my_table = my_node.my_table;
				TableAddress.Pull(my_packet, my_table, "Client", LocaleFormat);
			}


			// *** phone ***

			my_node = my_person_node?.ChildPrimary("Phone");
			if (my_node != null)
			{
				TableBasic my_table = my_node.my_table;
				TablePhone.Pull(my_packet, my_table, "Client");
			}


			// *** internet ***

			my_node = my_person_node?.ChildPrimary("EMail");
			if (my_node != null)
			{
				TableBasic my_table = my_node.my_table;
				TableEMail.Pull(my_packet, my_table, "Client");
			}


			// *** identification ***

			my_node = my_person_node?.ChildPrimary("Identification");
			if (my_node != null)
			{
				TableBasic my_table = my_node.my_table;
				TableID.Pull(my_packet, my_table, "Client");
			}



			return my_packet;
		}



		public TableBasic AutoStoreResolve(string my_signature, Packet data_person, Packet data_in)
		{
			WebStore Store = new WebStore();

			return AutoStoreResolve(my_signature, data_person, data_in, Store);
		}



		/// <summary>
		/// Returns the matched or newly created person row; its Tag holds a GuidPerson with the
		/// agent, household and person ids. Client fields and the agent keys come from data_person,
		/// and spouse fields only from data_in. Every write carries my_signature and a short change
		/// text in Part.
		/// </summary>
		public TableBasic AutoStoreResolve(string my_signature, Packet data_person, Packet data_in, WebStore Store)
		{
			string Part;


			// *** required information ***

			if (data_person.GetString("ClientNameLast").Length == 0)
			{
				throw new Exception("AutoStoreResolve - \"ClientNameLast\" required");
			}


			// agent
			string AgentTable = data_person.GetString("AgentTable");
			string AgentGuid = data_person.GetString("AgentGuid");
			string AgentTag = data_person.GetString("AgentTag");

			// client
			string ClientNameFirst = data_person.GetString("ClientNameFirst");
			string ClientNameMiddle = data_person.GetString("ClientNameMiddle");
			string ClientNameLast = data_person.GetString("ClientNameLast");
			int ClientSex = data_person.GetInt32("ClientSex");
			// A DateTime of 0 ticks stands for "no date of birth"; every later check tests Ticks >
			// 0.
			DateTime ClientDOB = new DateTime(0);
			if (data_person.TestValue("ClientDOB"))
			{
				ClientDOB = data_person.GetDateTime("ClientDOB");
			}
			int ClientAge = data_person.GetInt32("ClientAge");
			// 0 means no life expectancy was supplied; on the update path only a positive value
			// overwrites the stored one.
			int ClientLifeExpAge = 0;
			if (data_person.TestValue("ClientLifeExpAge"))
			{
				ClientLifeExpAge = data_person.GetInt32("ClientLifeExpAge");
			}

			// client address
			string ClientAddress = data_person.GetString("ClientAddLine1");
			string ClientAddress2 = data_person.GetString("ClientAddLine2");
			// The single ClientAddress key is used only when both address lines are empty.
			if ((ClientAddress.Length == 0) && (ClientAddress2.Length == 0))
			{
				// this is leftover
				ClientAddress = data_person.GetString("ClientAddress");
			}
			string ClientCity = data_person.GetString("ClientCity");
			string ClientStateCode = data_person.GetString("ClientStateCode");
			string ClientStateName = data_person.GetString("ClientStateName");
			string ClientCountry = data_person.GetString("ClientCountry");
			string ClientZip = data_person.GetString("ClientZip");

			// client phone
			string ClientPhone = data_person.GetString("ClientPhone");

			// client email
			string ClientEMail = data_person.GetString("ClientEMail");

			// notes
			UTF8Encoding enc_u8 = new UTF8Encoding();
			// Notes arrive as a file value and are decoded as UTF-8 text.
			string my_notes = enc_u8.GetString(data_person.GetFile("Notes"));

			// spouse
			string SpouseNameFirst = String.Empty;
			string SpouseNameMiddle = String.Empty;
			string SpouseNameLast = String.Empty;
			int SpouseSex = 0;
			DateTime SpouseDOB = new DateTime(0);
			int SpouseAge = 0;
			int SpouseLifeExpAge = 0;

			bool has_spouse = false;
			// Spouse data is used only when data_in has a SpouseName value; the name parts are
			// then read from the separate first, middle and last keys.
			if (data_in.TestValue("SpouseName"))
			{
				SpouseNameFirst = data_in.GetString("SpouseNameFirst");
				SpouseNameMiddle = data_in.GetString("SpouseNameMiddle");
				SpouseNameLast = data_in.GetString("SpouseNameLast");
				SpouseSex = data_in.GetInt32("SpouseSex");
				if (data_in.TestValue("SpouseDOB"))
				{
					SpouseDOB = data_in.GetDateTime("SpouseDOB");
				}
				SpouseAge = data_in.GetInt32("SpouseAge");
				if (data_in.TestValue("SpouseLifeExpAge"))
				{
					SpouseLifeExpAge = data_in.GetInt32("SpouseLifeExpAge");
				}
				has_spouse = true;
			}


			// *** normalize ***

			string Family = ClientNameLast;
			string Client = PersonName.NameFirst(ClientNameFirst, ClientNameMiddle);

			string Spouse = String.Empty;
			// The spouse enters PersonList only when the spouse's last name equals the client's,
			// ignoring case.
			if (has_spouse && (String.Compare(SpouseNameLast, ClientNameLast, true) == 0))
			{
				Spouse = PersonName.NameFirst(SpouseNameFirst, SpouseNameMiddle);
			}

			string PersonList = Family;
			if ((Client.Length > 0) || (Spouse.Length > 0))
			{
				Part = String.Empty;
				if ((Client.Length > 0) && (Spouse.Length > 0))
				{
					Part = " and ";
				}
				PersonList = PersonList + ", " + Client + Part + Spouse;
			}



			// *** tables ***

			TableBasic u_profile = Store["UserProfile"];
			TableBasic u_household = Store["Household"];
			TableBasic u_person = Store["Person"];

			TableBasic u_address = Store["Address"];
			TableBasic u_phone = Store["Phone"];
			TableBasic u_email = Store["EMail"];



			// *** query ***

			BasicRootQuery my_query = new BasicRootQuery();

			my_query.root_guid = AgentGuid;
			// Candidates are live persons under the agent root with a matching name, the same sex
			// and Relationship 0. New clients are stored with Relationship 0 and spouses with 1,
			// so only clients are searched.
			my_query.q_list.Add(new QueryItem(u_person, "IsDeleted = 0 AND " + SQLWhere.Name(ClientNameFirst, ClientNameMiddle, ClientNameLast) + " AND Sex = " + ClientSex + " AND Relationship = 0", "NameLast, NameFirst, NameMiddle"));
			Store.RootQuery(my_query);

			string MyFirst;
			string MyMiddle;
			string MyLast;
			int MySex;
			DateTime MyDOB;
			int MyAge;

			TableBasic my_household = null;
			TableBasic my_candidate = null;
			TableBasic my_person = null;
			int my_person_score = 0;
			int my_candidate_score;
			int i;
			int j;
			// A candidate qualifies only with the agent's user id, the same last name, the same
			// sex and a matching birth date. The birth dates must be equal when both are known;
			// otherwise the ages must be equal. The score is +1 for the first name, +1 for the
			// middle name and +10 for an exact date of birth. Example: A matches first name and
			// age and scores 1; B matches first, middle and date of birth, scores 12 and replaces
			// A.
			for (i = 0, j = my_query.result.Count; i < j; i++)
			{
				my_candidate = (TableBasic)my_query.result[i];
				MyFirst = my_candidate["NameFirst"].GetString();
				MyMiddle = my_candidate["NameMiddle"].GetString();
				MyLast = my_candidate["NameLast"].GetString();
				MySex = my_candidate["Sex"].GetInt32();
				MyDOB = new DateTime(0);
				MyAge = 0;
				// A stored row without a date of birth uses its Age field; otherwise its age is
				// derived from DateBirth, so a matching age can still select it when the client
				// gave no date.
				if (my_candidate["HasDOB"].GetInt32() == 0)
				{
					MyAge = my_candidate["Age"].GetInt32();
				}
				else
				{
					MyDOB = my_candidate["DateBirth"].GetDateTime();
					MyAge = PersonAge.CalcAgeLast(MyDOB);
				}
				GuidPerson my_guid = new GuidPerson();
				my_guid.ParseChain(my_candidate);
				// Every candidate gets its ids in Tag, so the winner already carries its household
				// id into the update branch.
				my_candidate.Tag = my_guid;

				my_candidate_score = 0;
				if ((String.Compare(my_guid.id_user, AgentGuid, true) == 0) &&
					(String.Compare(MyLast, ClientNameLast, true) == 0))
				{
					// same identity
					if (String.Compare(MyFirst, ClientNameFirst, true) == 0)
					{
						my_candidate_score += 1;
					}
					if (String.Compare(MyMiddle, ClientNameMiddle, true) == 0)
					{
						my_candidate_score += 1;
					}
					// required
					if (MySex == ClientSex)
					{
						bool mydob_ok = false;
						// When both dates are known but differ, the candidate is rejected
						// outright, with no fallback to comparing ages.
						if ((MyDOB.Ticks > 0) && (ClientDOB.Ticks > 0))
						{
							if (MyDOB == ClientDOB)
							{
								mydob_ok = true;
								my_candidate_score += 10;
							}
						}
						else
						{
							if (MyAge == ClientAge)
							{
								mydob_ok = true;
							}
						}
						if (mydob_ok)
						{
							// required
							if ((my_person == null) || (my_candidate_score > my_person_score))
							{
								// best match so far
								my_person = my_candidate;
								my_person_score = my_candidate_score;
							}


						}
					} // same sex
				} // same identity
			}



			// *** person ***

			if (my_person == null)
			{
				// *** no person ***

				// *** required ***
				string my_table;
				string my_guid;
				string my_extension;
				my_table = AgentTable;
				my_guid = AgentGuid;
				my_extension = AgentTag;

				// create a family
				my_household = u_household.Clone(false);
				// Extension is set before New(); ParentTable and ParentGuid then link the
				// household to the agent row named by AgentTable and AgentGuid.
				my_household["Extension"].MyData = "TelnoVio";
				my_household.New();
				my_household.ParentTable = my_table;
				my_household.ParentGuid = my_guid;

				// household name
				my_household["Family"].MyData = Family;

				// root name
				my_household["Node"].MyData = PersonList;

				// The change text has the form: Add to "tag" {table=guid}.
				Part = "Add to \"" + my_extension + "\" {" + my_table + "=" + my_guid + "}";
				Store.Insert(my_household, my_signature, Part);

				// write stats
				BasicLogBook my_log = my_household.TheLogbook;
				// The creation log entry only exists after Insert, so Stats can be written only
				// afterwards; the Update below then saves it.
				BasicLogEntry log_entry = my_log[my_log.IndexCreate];

				XmlDocument my_stats_xml = new XmlDocument();
				XmlElement my_stats_root = my_stats_xml.CreateElement("Stats");
				my_stats_xml.AppendChild(my_stats_root);

				XmlElement my_stats_add = my_stats_xml.CreateElement("Add");
				my_stats_root.AppendChild(my_stats_add);
				my_stats_add.SetAttribute("Date", log_entry.TheDate);
				my_stats_add.SetAttribute("Signature", log_entry.TheSignature);

				my_household["Stats"].MyData = my_stats_xml.OuterXml;


				Store.Update(my_household);



				// *** add a person ***

				// with parent
				my_table = my_household.MyName;
				my_guid = my_household.MyGuid;
				my_extension = "Household \"" + my_household["Family"].GetString() + "\"";

				// write locally
				my_person = u_person.Clone(false);
				my_person["Extension"].MyData = "TelnoVio";
				my_person.New();
				my_person.ParentTable = my_table;
				my_person.ParentGuid = my_guid;

				// person identity
				my_person["NameFirst"].MyData = ClientNameFirst;
				my_person["NameMiddle"].MyData = ClientNameMiddle;
				my_person["NameLast"].MyData = ClientNameLast;
				my_person["Node"].MyData = PersonName.NameFullReverse(ClientNameFirst, ClientNameMiddle, ClientNameLast);
				my_person["Sex"].MyData = ClientSex;

				// person age
				if (ClientDOB.Ticks > 0)
				{
					// HasDOB tells readers whether DateBirth or Age holds the age; the matching
					// loop above depends on this flag.
					my_person["HasDOB"].MyData = 1;
					my_person["DateBirth"].MyData = ClientDOB;
				}
				else
				{
					my_person["HasDOB"].MyData = 0;
				}
				my_person["Age"].MyData = ClientAge;
				my_person["LifeExpAge"].MyData = ClientLifeExpAge;
				my_person["Notes"].MyData = my_notes;

				// person relationship
				my_person["Relationship"].MyData = 0;

				// write and distribute
				Part = "Add to \"" + my_extension + "\" {" + my_table + "=" + my_guid + "}";
				Store.Insert(my_person, my_signature, Part);

				// Unlike PersonList, creating the spouse here does not require the spouse's last
				// name to match the client's.
				if (has_spouse)
				{
					TableBasic my_spouse = u_person.Clone(false);
					my_spouse["Extension"].MyData = "TelnoVio";
					my_spouse.New();
					my_spouse.ParentTable = my_table;
					my_spouse.ParentGuid = my_guid;

					// person identity
					my_spouse["NameFirst"].MyData = SpouseNameFirst;
					my_spouse["NameMiddle"].MyData = SpouseNameMiddle;
					my_spouse["NameLast"].MyData = SpouseNameLast;
					my_spouse["Node"].MyData = PersonName.NameFullReverse(SpouseNameFirst, SpouseNameMiddle, SpouseNameLast);
					my_spouse["Sex"].MyData = SpouseSex;

					// person age
					if (SpouseDOB.Ticks > 0)
					{
						my_spouse["HasDOB"].MyData = 1;
						my_spouse["DateBirth"].MyData = SpouseDOB;
					}
					else
					{
						my_spouse["HasDOB"].MyData = 0;
					}
					my_spouse["Age"].MyData = SpouseAge;
					my_spouse["LifeExpAge"].MyData = SpouseLifeExpAge;

					// person relationship
					my_spouse["Relationship"].MyData = 1;

					// write and distribute
					Part = "Add to \"" + my_extension + "\" {" + my_table + "=" + my_guid + "}";
					Store.Insert(my_spouse, my_signature, Part);
				}


				// *** agent ***

				// guid packet
				GuidPerson my_guid_person = new GuidPerson();
				my_guid_person.id_user = AgentGuid;
				my_guid_person.id_household = my_household.MyGuid;
				my_guid_person.id_person = my_person.MyGuid;
				my_person.Tag = my_guid_person;

				// update agent query
				TableBasic my_local_user = u_profile.Clone(false);
				my_local_user.MyGuid = AgentGuid;
				// The agent statistics are touched only when the profile already has Stats text;
				// an empty Stats stays empty.
				Store.Read(my_local_user);

				// stats_xml
				string agent_stats = my_local_user["Stats"].GetString();
				if (agent_stats.Length > 0)
				{
					XmlDocument agent_stats_xml = new XmlDocument();
					try
					{
						// A parse failure is swallowed; the null check below then adds a Stats
						// root if the document has none.
						agent_stats_xml.LoadXml(agent_stats);
					}
					catch
					{
					}

					XmlElement agent_stats_root = agent_stats_xml["Stats"];
					if (agent_stats_root == null)
					{
						// this should never happen
						agent_stats_root = agent_stats_xml.CreateElement("Stats");
						agent_stats_xml.AppendChild(agent_stats_root);
					}

					XmlElement stats_add = agent_stats_root["LastAdd"];
					if (stats_add == null)
					{
						stats_add = agent_stats_xml.CreateElement("LastAdd");
						agent_stats_root.AppendChild(stats_add);
					}
					// LastAdd describes the household just created, with the date and signature of
					// its creation log entry.
					stats_add.SetAttribute("Type", DataNetCommon.DataNetType.Join(my_household.MyName, my_household["Extension"].GetString()));
					stats_add.SetAttribute("Node", my_household["Node"].GetString());
					stats_add.SetAttribute("Date", log_entry.TheDate);
					stats_add.SetAttribute("Signature", log_entry.TheSignature);

					// count
					XmlElement stats_count = agent_stats_root["Count"];
					if (stats_count == null)
					{
						stats_count = agent_stats_xml.CreateElement("Count");
						agent_stats_root.AppendChild(stats_count);
					}
					ArrayList count_list = new ArrayList();
					// Total is recounted on each call as the number of households that match
					// WhereAll and share the agent as parent; it replaces the old value.
					CountItem my_item = new CountItem(u_household.MyName, "MyGuid", my_household.WhereAll + " AND ParentGuid = '" + SQLEscape.Out(my_household.ParentGuid ?? String.Empty) + "'");
					count_list.Add(my_item);
					int follow_total = Store.Count(count_list);
					stats_count.SetAttribute("Total", follow_total.ToString());


					// this is inefficient!!!
					string agent_stats_new = agent_stats_xml.OuterXml;
					// The profile is written back only when the serialized statistics actually
					// changed.
					if (agent_stats_new != agent_stats)
					{
						my_local_user["Stats"].MyData = agent_stats_new;
						Store.Update(my_local_user);
					}
				}
			}
			else
			{
				// guid packet
				GuidPerson my_guid_person = (GuidPerson)my_person.Tag;
				my_household = u_household.Clone(false);
				my_household.MyGuid = my_guid_person.id_household;
				Store.Read(my_household);

				bool changed = false;
				if (String.Compare(my_household["Family"].GetString(), Family, false) != 0)
				{
					my_household["Family"].MyData = Family;
					changed = true;
				}
				if (String.Compare(my_household["Node"].GetString(), PersonList, false) != 0)
				{
					my_household["Node"].MyData = PersonList;
					changed = true;
				}
				if (changed)
				{
					Store.Update(my_household);
				}

				changed = false;

				string p_first = my_person["NameFirst"].GetString();
				string p_middle = my_person["NameMiddle"].GetString();
				string p_last = my_person["NameLast"].GetString();

				// A stored name part is replaced only by a longer incoming one. For example,
				// stored "J" with incoming "John" becomes "John", but stored "John" with incoming
				// "J" is kept. The last name is never changed here.
				if (p_first.Length < ClientNameFirst.Length)
				{
					p_first = ClientNameFirst;
					my_person["NameFirst"].MyData = p_first;
					changed = true;
				}
				if (p_middle.Length < ClientNameMiddle.Length)
				{
					p_middle = ClientNameMiddle;
					my_person["NameMiddle"].MyData = p_middle;
					changed = true;
				}
				if (changed)
				{
					// Node is rebuilt only when a name changed; the same flag then also collects
					// the date, life expectancy and notes changes.
					my_person["Node"].MyData = PersonName.NameFullReverse(p_first, p_middle, p_last);
				}

				// A date of birth is only filled in when none is stored; an existing date is never
				// replaced.
				if ((my_person["HasDOB"].GetInt32() == 0) && (ClientDOB.Ticks > 0))
				{
					my_person["HasDOB"].MyData = 1;
					my_person["DateBirth"].MyData = ClientDOB;
					changed = true;
				}
				if ((ClientLifeExpAge > 0) && (my_person["LifeExpAge"].GetInt32() != ClientLifeExpAge))
				{
					my_person["LifeExpAge"].MyData = ClientLifeExpAge;
					changed = true;
				}
				// Notes are replaced whenever they differ, so empty incoming notes clear the
				// stored ones.
				if (String.Compare(my_person["Notes"].GetString(), my_notes, false) != 0)
				{
					my_person["Notes"].MyData = my_notes;
					changed = true;
				}

				if (changed)
				{
					Part = "Update";
					// Existing rows go through Write, while new rows go through Insert.
					Store.Write(my_person, my_signature, Part);
				}

				// Only the first live spouse (Relationship 1) of the household is used. One is
				// created if none exists; otherwise its fields are overwritten with the incoming
				// values, including empty ones.
				if (has_spouse)
				{
					// this is destructive!!!

					ArrayList q_list = new ArrayList();
					q_list.Add(new QueryItem(u_person, "ParentGuid = '" + my_household.MyGuid + "' AND IsDeleted = 0 AND Relationship = 1", "NameLast, NameFirst, NameMiddle"));
					ArrayList my_list = Store.Query(q_list);
					if (my_list.Count == 0)
					{
						// create new spouse
						string my_table = my_household.MyName;
						string my_guid = my_household.MyGuid;
						string my_extension = "Household \"" + my_household["Family"].GetString() + "\"";

						TableBasic my_spouse = u_person.Clone(false);
						my_spouse["Extension"].MyData = "TelnoVio";
						my_spouse.New();
						my_spouse.ParentTable = my_table;
						my_spouse.ParentGuid = my_guid;

						// person identity
						my_spouse["NameFirst"].MyData = SpouseNameFirst;
						my_spouse["NameMiddle"].MyData = SpouseNameMiddle;
						my_spouse["NameLast"].MyData = SpouseNameLast;
						my_spouse["Node"].MyData = PersonName.NameFullReverse(SpouseNameFirst, SpouseNameMiddle, SpouseNameLast);
						my_spouse["Sex"].MyData = SpouseSex;

						// person age
						if (SpouseDOB.Ticks > 0)
						{
							my_spouse["HasDOB"].MyData = 1;
							my_spouse["DateBirth"].MyData = SpouseDOB;
						}
						else
						{
							my_spouse["HasDOB"].MyData = 0;
						}
						my_spouse["Age"].MyData = SpouseAge;
						my_spouse["LifeExpAge"].MyData = SpouseLifeExpAge;

						// person relationship
						my_spouse["Relationship"].MyData = 1;

						// write and distribute
						Part = "Add to \"" + my_extension + "\" {" + my_table + "=" + my_guid + "}";
						Store.Insert(my_spouse, my_signature, Part);
					}
					else
					{
						// possible update spouse
						TableBasic my_spouse = (TableBasic)my_list[0];

						changed = false;

						// The spouse's names are set exactly to the incoming values, unlike the
						// client's, which only grow longer.
						if (String.Compare(my_spouse["NameFirst"].GetString(), SpouseNameFirst, false) != 0)
						{
							my_spouse["NameFirst"].MyData = SpouseNameFirst;
							changed = true;
						}
						if (String.Compare(my_spouse["NameMiddle"].GetString(), SpouseNameMiddle, false) != 0)
						{
							my_spouse["NameMiddle"].MyData = SpouseNameMiddle;
							changed = true;
						}
						if (String.Compare(my_spouse["NameLast"].GetString(), SpouseNameLast, false) != 0)
						{
							my_spouse["NameLast"].MyData = SpouseNameLast;
							changed = true;
						}
						if (changed)
						{
							my_spouse["Node"].MyData = PersonName.NameFullReverse(SpouseNameFirst, SpouseNameMiddle, SpouseNameLast);
						}

						// warning: spouse may be older or unknown DOB
						if (SpouseDOB.Ticks > 0)
						{
							if ((my_spouse["HasDOB"].GetInt32() != 1) || (my_spouse["DateBirth"].GetDateTime() != SpouseDOB))
							{
								my_spouse["HasDOB"].MyData = 1;
								my_spouse["DateBirth"].MyData = SpouseDOB;
								my_spouse["Age"].MyData = SpouseAge;
								changed = true;
							}
						}
						else
						{
							if (my_spouse["HasDOB"].GetInt32() != 0)
							{
								my_spouse["HasDOB"].MyData = 0;
								my_spouse["DateBirth"].MyData = null;
								changed = true;
							}
							if (my_spouse["Age"].GetInt32() != SpouseAge)
							{
								my_spouse["Age"].MyData = SpouseAge;
								changed = true;
							}
						}

						// Life expectancy is overwritten even when the incoming value is 0.
						if (my_spouse["LifeExpAge"].GetInt32() != SpouseLifeExpAge)
						{
							my_spouse["LifeExpAge"].MyData = SpouseLifeExpAge;
							changed = true;
						}
						if (changed)
						{
							Part = "Update";
							Store.Write(my_spouse, my_signature, Part);
						}
					}
				}
			}



			// *** address ***

			if (ClientAddress.Length > 0)
			{
				ArrayList q_list = new ArrayList();
				q_list.Add(new QueryItem(u_address, "ParentGuid = '" + my_household.MyGuid + "' AND IsDeleted = 0 AND Address = '" + SQLEscape.Out(ClientAddress) + "'", "Type"));
				ArrayList my_list = Store.Query(q_list);
				if (my_list.Count == 0)
				{
					string my_table = my_household.MyName;
					string my_guid = my_household.MyGuid;
					string my_extension = "Household \"" + my_household["Family"].GetString() + "\"";

					TableBasic my_local = u_address.Clone(false);
					my_local["Extension"].MyData = "TelnoVio";
					my_local.New();
					my_local.ParentTable = my_table;
					my_local.ParentGuid = my_guid;
					my_local["IsPrimary"].MyData = false;
					my_local["Type"].MyData = "Home";
					my_local["Address"].MyData = ClientAddress;
					my_local["Address2"].MyData = ClientAddress2;
					my_local["City"].MyData = ClientCity;
					my_local["StateCode"].MyData = ClientStateCode;
					my_local["StateName"].MyData = ClientStateName;
					my_local["Country"].MyData = ClientCountry;
					my_local["Zip"].MyData = ClientZip;

					Part = "Add to \"" + my_extension + "\" {" + my_table + "=" + my_guid + "}";
					Store.Insert(my_local, my_signature, Part);
				}
				else
				{
					// this is destructive!
					TableBasic my_local = (TableBasic)my_list[0];
					bool changed = false;
					string xaddress = my_local["Address"].GetString();
					string xaddress2 = my_local["Address2"].GetString();
					string xcity = my_local["City"].GetString();
					string xstatecode = my_local["StateCode"].GetString();
					string xcountry = my_local["Country"].GetString();
					string xzip = my_local["Zip"].GetString();
					if ((ClientAddress.Length > 0) && (String.Compare(ClientAddress, xaddress, false) != 0))
					{
						my_local["Address"].MyData = ClientAddress;
						changed = true;
					}
					if ((ClientAddress2.Length > 0) && (String.Compare(ClientAddress2, xaddress2, false) != 0))
					{
						my_local["Address2"].MyData = ClientAddress2;
						changed = true;
					}
					if ((ClientCity.Length > 0) && (String.Compare(ClientCity, xcity, false) != 0))
					{
						my_local["City"].MyData = ClientCity;
						changed = true;
					}
					if ((ClientStateCode.Length > 0) && (String.Compare(ClientStateCode, xstatecode, false) != 0))
					{
						// StateName is replaced together with StateCode, even when StateName
						// itself is empty.
						my_local["StateCode"].MyData = ClientStateCode;
						my_local["StateName"].MyData = ClientStateName;
						changed = true;
					}
					if ((ClientCountry.Length > 0) && (String.Compare(ClientCountry, xcountry, false) != 0))
					{
						my_local["Country"].MyData = ClientCountry;
						changed = true;
					}
					if ((ClientZip.Length > 0) && (String.Compare(ClientZip, xzip, false) != 0))
					{
						my_local["Zip"].MyData = ClientZip;
						changed = true;
					}
					if (changed)
					{
						Part = "Update";
						Store.Write(my_local, my_signature, Part);
					}
				}
			}



			// *** phone ***

			if (ClientPhone.Length > 0)
			{
				// Matching uses the normalized form, so different spellings of one number reach
				// the same row when they normalize equally. A phone that normalizes to an empty
				// string is skipped entirely.
				string ClientPhoneNormal = GenNormalize.Filter(ClientPhone, GenNormalizeChar.Number);
				if (ClientPhoneNormal.Length > 0)
				{
					ArrayList q_list = new ArrayList();
					// Phones and emails are attached to the person, not the household.
					q_list.Add(new QueryItem(u_phone, "ParentGuid = '" + my_person.MyGuid + "' AND IsDeleted = 0 AND MyNumberNormal = '" + SQLEscape.Out(ClientPhoneNormal) + "'", "Type"));
					ArrayList my_list = Store.Query(q_list);
					if (my_list.Count == 0)
					{
						string my_table = my_person.MyName;
						string my_guid = my_person.MyGuid;
						string my_extension = my_person["Node"].GetString();

						TableBasic my_local = u_phone.Clone(false);
						my_local["Extension"].MyData = "TelnoVio";
						my_local.New();
						my_local.ParentTable = my_table;
						my_local.ParentGuid = my_guid;
						my_local["IsPrimary"].MyData = false;
						my_local["Type"].MyData = "Home";
						my_local["MyNumber"].MyData = ClientPhone;
						my_local["MyNumberNormal"].MyData = ClientPhoneNormal;

						Part = "Add to \"" + my_extension + "\" {" + my_table + "=" + my_guid + "}";
						Store.Insert(my_local, my_signature, Part);
					}
					else
					{
						// this is destructive!
						TableBasic my_local = (TableBasic)my_list[0];
						bool changed = false;
						string my_number_prior = my_local["MyNumber"].GetString();
						// The matched row keeps its normalized number; only the stored display
						// form is replaced with the incoming text.
						if ((ClientPhone.Length > 0) && (String.Compare(ClientPhone, my_number_prior, false) != 0))
						{
							my_local["MyNumber"].MyData = ClientPhone;
							changed = true;
						}
						if (changed)
						{
							Part = "Update";
							Store.Write(my_local, my_signature, Part);
						}
					}
				}
			}



			// *** email ***

			if (ClientEMail.Length > 0)
			{
				ArrayList q_list = new ArrayList();
				// The email is matched by its exact address under the person; with no match, a
				// non-primary email row is added.
				q_list.Add(new QueryItem(u_email, "ParentGuid = '" + my_person.MyGuid + "' AND IsDeleted = 0 AND Address = '" + SQLEscape.Out(ClientEMail) + "'", "Address"));
				ArrayList my_list = Store.Query(q_list);
				if (my_list.Count == 0)
				{
					string my_table = my_person.MyName;
					string my_guid = my_person.MyGuid;
					string my_extension = my_person["Node"].GetString();

					TableBasic my_local = u_email.Clone(false);
					my_local["Extension"].MyData = "TelnoVio";
					my_local.New();
					my_local.ParentTable = my_table;
					my_local.ParentGuid = my_guid;
					my_local["IsPrimary"].MyData = false;
					my_local["Address"].MyData = ClientEMail;

					Part = "Add to \"" + my_extension + "\" {" + my_table + "=" + my_guid + "}";
					Store.Insert(my_local, my_signature, Part);
				}
				else
				{
					// this is destructive!
					TableBasic my_local = (TableBasic)my_list[0];
					bool changed = false;
					string email_old = my_local["Address"].GetString();
					if ((ClientEMail.Length > 0) && (String.Compare(ClientEMail, email_old, false) != 0))
					{
						my_local["Address"].MyData = ClientEMail;
						changed = true;
					}
					if (changed)
					{
						Part = "Update";
						Store.Write(my_local, my_signature, Part);
					}
				}
			}



			// The returned row is the matched person or the newly inserted client.
			return my_person;
		}



	// *** local ***

		// load_locale_format
		private void LoadLocaleFormat()
		{
			if (LocaleFormat == -1)
			{
				// load format
				ResLoad MyLoad = new ResLoad();

				string Section = "LocaleFormat.Init";
				string my_full_name = RName + "|" + Section;

				InitFile my_init_file = new InitFile();
				my_init_file.FileText(MyLoad.LoadString(my_full_name));
				LocaleFormat = my_init_file.GetInt32("LocaleFormat");
			}
		}
		// !load_locale_format
	}
}
