using System.Collections;
using System.Xml;

namespace MelmeVex
{
	/// <summary>
	/// The rates of a product: a RateAccount for each of its accounts.
	/// </summary>
	public class RateProduct
	{
		public string index;
		public ArrayList list;

		public RateProduct(string index)
		{
			this.index = index;
			this.list = new ArrayList();
		}

		/// <summary>
		/// The rates as a RateProduct document, each account as RateAccount.DocumentOut writes it.
		/// </summary>
		public string DocumentOut()
		{
			XmlDocument doc = new XmlDocument();
			XmlElement e = doc.CreateElement("RateProduct");
			e.SetAttribute("Index", this.index);
			doc.AppendChild(e);
			foreach ( RateAccount a in this.list )
			{
				XmlElement ae = doc.CreateElement("RateAccount");
				a.MarkupOut(ae);
				e.AppendChild(ae);
			}
			return doc.OuterXml;
		}
	}
}
