using System;
using System.Xml;
using Library;

namespace DataNetCommon
{
	/// <summary>
	/// The reseller setting of a user, read from the user's "Reseller" markup
	/// ("&lt;Reseller Check="true"/&gt;"): Check tells whether the user resells.
	/// </summary>
	public class ModReseller
	{
		private static ModReseller root = new ModReseller();

		public bool Check;

		/// <summary>
		/// The one setting shared by its readers: Filter it before each MarkupIn.
		/// </summary>
		public static ModReseller Root
		{
			get { return root; }
		}

		/// <summary>
		/// Clears what an earlier MarkupIn read, so that the next is judged alone.
		/// </summary>
		public void Filter()
		{
			Check = false;
		}

		/// <summary>
		/// Empty markup leaves the setting as it is.
		/// </summary>
		public void MarkupIn(string markup)
		{
			if (markup.Length == 0) return;
			XmlDocument d = new XmlDocument();
			d.LoadXml(markup);
			if (d.DocumentElement.HasAttribute("Check"))
			{
				Check = MyConvert.ToBoolean(d.DocumentElement.GetAttribute("Check"));
			}
		}
	}
}
