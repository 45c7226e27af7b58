using System.Windows.Forms;
using System.Xml;

namespace Library
{
	/// <summary>
	/// Moves the texts of a form and of its controls to and from a language document. Under the
	/// document's element each form has one element named after its type, with one Control
	/// element for each named control that shows a text:
	/// &lt;FormCanvas Text=".."&gt;&lt;Control Name="LabelPrinting" Text=".."/&gt;&lt;/FormCanvas&gt;.
	/// </summary>
	public class LangManager
	{
		/// <summary>
		/// Writes the texts of a form and of its controls into e, in place of what e held for
		/// that form.
		/// </summary>
		public static void PushControl(XmlElement e, Form form)
		{
			XmlElement old = e[form.GetType().Name];
			if (old != null) e.RemoveChild(old);
			XmlElement f = (XmlElement)e.AppendChild(e.OwnerDocument.CreateElement(form.GetType().Name));
			f.SetAttribute("Text", form.Text);
			Push(f, form.Controls);
		}

		private static void Push(XmlElement f, Control.ControlCollection controls)
		{
			foreach (Control c in controls)
			{
				if (c.Name.Length > 0 && c.Text.Length > 0)
				{
					XmlElement x = (XmlElement)f.AppendChild(f.OwnerDocument.CreateElement("Control"));
					x.SetAttribute("Name", c.Name);
					x.SetAttribute("Text", c.Text);
				}
				Push(f, c.Controls);
			}
		}

		/// <summary>
		/// Sets the texts of a form and of its controls from what e holds for that form;
		/// controls that e does not name keep their texts.
		/// </summary>
		public static void PullControl(XmlElement e, Form form)
		{
			XmlElement f = e[form.GetType().Name];
			if (f == null) return;
			if (f.HasAttribute("Text")) form.Text = f.GetAttribute("Text");
			foreach (XmlElement x in f.GetElementsByTagName("Control"))
			{
				foreach (Control c in form.Controls.Find(x.GetAttribute("Name"), true))
				{
					c.Text = x.GetAttribute("Text");
				}
			}
		}
	}
}
