// Stand-in for the group plug-in "UtilityGroup" of the product (outside code): UtilityPlugIn.Indirect
// runs one of its parts on a packet, and the part reads rows through the host's "Query" callback.
using System;
using System.Text;
using System.Xml;
using Library;

public class UtilityGroup
{
	public static void Invoke(Packet data, string action, CallbackExternalAction callback)
	{
		switch (action)
		{
			case "GetMemberLinkList":
				// The live group payments whose MemberList has a <MemberItem Table=".." Guid=".." />
				// naming the row TheTable, TheGuid, as a UTF-8 LinkList file.
				Packet q = new Packet();
				q["Table"] = "GroupPayment";
				q["Where"] = "IsDeleted = 0";
				q["Order"] = "DateReceived";
				callback("Query", q);
				string s = "<LinkList>";
				for (int i = 0; i < q.SizeArray("Row"); i++)
				{
					TableBasic t = (TableBasic)q["Row", i];
					if (t["MemberList"].GetString().Length > 0)
					{
						XmlDocument d = new XmlDocument();
						d.LoadXml(t["MemberList"].GetString());
						foreach (XmlElement e in d.GetElementsByTagName("MemberItem"))
						{
							if (String.Compare(e.GetAttribute("Table"), data.GetString("TheTable"), true) == 0
								&& String.Compare(e.GetAttribute("Guid"), data.GetString("TheGuid"), true) == 0)
							{
								s += "<LinkItem Table=\"GroupPayment\" Guid=\"" + MyXMLEscape.Out(t.MyGuid) + "\" />";
								break;
							}
						}
					}
				}
				data["LinkList"] = new UTF8Encoding().GetBytes(s + "</LinkList>");
				break;
			default:
				throw new Exception("Unknown action \"" + action + "\"");
		}
	}
}
