using System.Collections;
using System.Xml;
using Library;

namespace MelmeVex
{
	/// <summary>
	/// One link of a LinkList: the table and key of the row it points at.
	/// </summary>
	public class LinkItem
	{
		public string table;
		public string guid;
	}

	/// <summary>
	/// Links to rows, kept as &lt;LinkList&gt; markup of &lt;LinkItem Table=".." Guid=".." /&gt;.
	/// Empty text or text that is not a LinkList gives an empty list.
	/// </summary>
	public class LinkList
	{
		public ArrayList list = new ArrayList();

		public LinkList(string t)
		{
			if (t.Length > 0)
			{
				XmlDocument d = new XmlDocument();
				d.LoadXml(t);
				if (string.Compare(d.DocumentElement.Name, "LinkList", true) == 0)
				{
					foreach (XmlNode n in d.DocumentElement.ChildNodes)
					{
						if (n.NodeType == XmlNodeType.Element && string.Compare(n.Name, "LinkItem", true) == 0)
						{
							LinkItem item = new LinkItem();
							item.table = ((XmlElement)n).GetAttribute("Table");
							item.guid = ((XmlElement)n).GetAttribute("Guid");
							list.Add(item);
						}
					}
				}
			}
		}

		public string MarkupOut()
		{
			string s = "<LinkList>\r\n";
			foreach (LinkItem item in list)
			{
				s += "\t<LinkItem Table=\"" + MyXMLEscape.Out(item.table) + "\" Guid=\"" + MyXMLEscape.Out(item.guid) + "\" />\r\n";
			}
			s += "</LinkList>\r\n";
			return MyXMLText.Collapse(s);
		}
	}
}
