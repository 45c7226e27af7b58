using System;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	/// <summary>
	/// An invisible control that holds the language document of the dialogs a form opens: under its
	/// element, the texts of each dialog type in the form LangManager writes. Its Text is that
	/// document's markup (empty while it holds no dialog), so LangManager carries the dialogs'
	/// texts with the form's own; the form hands Document.DocumentElement to LangManager.PullControl
	/// and MyMessageBox when it opens one of them.
	/// </summary>
	public class CtrlLangDocument : UserControl
	{
		private XmlDocument document = NewDocument();

		public XmlDocument Document
		{
			get { return document; }
		}

		/// <summary>
		/// Writes the texts of each dialog type into the document, through the type's language
		/// constructor FormX(XmlElement).
		/// </summary>
		public void Add(params Type[] types)
		{
			foreach (Type t in types)
			{
				using (Form f = (Form)Activator.CreateInstance(t, document.DocumentElement))
				{
				}
			}
		}

		public override string Text
		{
			get { return document.DocumentElement.HasChildNodes ? document.OuterXml : String.Empty; }
			set
			{
				if (!String.IsNullOrEmpty(value)) document.LoadXml(value);
			}
		}

		private static XmlDocument NewDocument()
		{
			XmlDocument d = new XmlDocument();
			d.AppendChild(d.CreateElement("LangDocument"));
			return d;
		}
	}
}
