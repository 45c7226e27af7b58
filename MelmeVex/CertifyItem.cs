using System.Xml;
using Library;

namespace MelmeVex
{
	/// <summary>
	/// One certification of an agent in a CertifyList: its code and its name.
	/// </summary>
	public class CertifyItem
	{
		public string code;
		public string name;

		public CertifyItem()
		{
			code = string.Empty;
			name = string.Empty;
		}

		public void MarkupIn(XmlElement e)
		{
			code = e.GetAttribute("Code");
			name = e.GetAttribute("Name");
		}

		public string MarkupOut()
		{
			return "<CertifyItem Code=\"" + MyXMLEscape.Out(code) + "\" Name=\"" + MyXMLEscape.Out(name) + "\" />";
		}

		/// <summary>
		/// Orders by name.
		/// </summary>
		public int Compare(CertifyItem that)
		{
			return string.Compare(this.name, that.name);
		}
	}
}
