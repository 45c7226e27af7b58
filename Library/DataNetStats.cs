using System;
using System.Xml;

namespace DataNetCommon
{
	/// <summary>
	/// The statistics kept with a row, as XML: "&lt;Stats&gt;" holding one element for each
	/// statistic, named by it.
	/// </summary>
	public class DataNetStats
	{
		/// <summary>
		/// The statistics with the one named replaced by the root of the document (its attributes
		/// and content, under the name), or dropped when the document is empty. Statistics
		/// left with none are empty text.
		/// </summary>
		public static string Revise(string stats, string name, XmlDocument doc)
		{
			XmlDocument d = new XmlDocument();
			d.LoadXml(stats.Length > 0 ? stats : "<Stats/>");
			XmlElement root = d.DocumentElement;
			for (XmlNode old = root.SelectSingleNode(name); old != null; old = root.SelectSingleNode(name))
			{
				root.RemoveChild(old);
			}
			if (doc.DocumentElement != null)
			{
				XmlElement e = d.CreateElement(name);
				foreach (XmlAttribute a in doc.DocumentElement.Attributes)
				{
					e.SetAttribute(a.Name, a.Value);
				}
				foreach (XmlNode n in doc.DocumentElement.ChildNodes)
				{
					e.AppendChild(d.ImportNode(n, true));
				}
				root.AppendChild(e);
			}
			return root.HasChildNodes ? d.OuterXml : String.Empty;
		}
	}
}
