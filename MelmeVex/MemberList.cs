using System.Xml;

namespace MelmeVex
{
	/// <summary>
	/// The members a group payment is for, kept as &lt;MemberList GroupNumber=".." GroupName=".."&gt;
	/// with one &lt;MemberItem&gt; for each member. Empty text gives an empty list.
	/// </summary>
	public class MemberList
	{
		public string group_number = string.Empty;
		public string group_name = string.Empty;
		private int count;

		public MemberList(string t)
		{
			if (t.Length > 0)
			{
				XmlDocument d = new XmlDocument();
				d.LoadXml(t);
				XmlElement e = d.DocumentElement;
				group_number = e.GetAttribute("GroupNumber");
				group_name = e.GetAttribute("GroupName");
				foreach (XmlNode n in e.ChildNodes)
				{
					if (n.NodeType == XmlNodeType.Element && string.Compare(n.Name, "MemberItem", true) == 0)
						count++;
				}
			}
		}

		public int Count
		{
			get { return count; }
		}
	}
}
