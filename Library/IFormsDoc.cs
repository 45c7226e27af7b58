using System;
using System.Xml;

namespace Library
{
	/// <summary>
	/// Values of a filled-in form's XML document, each named by a path "Field|Value": the first
	/// element named Field anywhere in the document, then its attribute or child element Value.
	/// A value that is missing reads as 0.
	/// </summary>
	public class IFormsDoc
	{
		private static string GetString(XmlDocument doc, string path)
		{
			string[] names = path.Split('|');
			XmlElement e = doc.DocumentElement;
			for (int i = 0; i < names.Length - 1 && e != null; i++)
			{
				e = (XmlElement)e.SelectSingleNode("descendant-or-self::" + names[i]);
			}
			if (e == null) return String.Empty;
			string last = names[names.Length - 1];
			if (e.HasAttribute(last)) return e.GetAttribute(last);
			XmlNode n = e.SelectSingleNode(last);
			return n == null ? String.Empty : n.InnerText;
		}

		public static decimal GetDecimal(XmlDocument doc, string path)
		{
			return MyConvert.ToDecimal(GetString(doc, path));
		}

		public static int GetInt32(XmlDocument doc, string path)
		{
			return MyConvert.ToInt32(GetString(doc, path));
		}
	}
}
