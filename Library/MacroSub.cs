using System.Xml;

namespace Library
{
	/// <summary>
	/// A macro item that draws another macro fitted in its rectangle. In markup the other macro
	/// is its child: &lt;MacroSub Point=".." Size=".."&gt;&lt;MacroList ..&gt;..&lt;/MacroList&gt;&lt;/MacroSub&gt;.
	/// </summary>
	public class MacroSub : MacroBox
	{
		public MacroList TheMacro;

		public static string MarkupName
		{
			get { return "MacroSub"; }
		}

		public override XmlElement MakeElement(XmlElement e_root)
		{
			return (XmlElement)e_root.AppendChild(e_root.OwnerDocument.CreateElement(MarkupName));
		}

		public override void MarkupOut(XmlElement e)
		{
			base.MarkupOut(e);
			if (TheMacro != null) TheMacro.MarkupOut((XmlElement)e.AppendChild(e.OwnerDocument.CreateElement(MacroList.MarkupName)));
		}

		public override void MarkupIn(XmlElement e)
		{
			base.MarkupIn(e);
			XmlElement sub = e[MacroList.MarkupName];
			if (sub != null)
			{
				TheMacro = new MacroList();
				TheMacro.MarkupIn(sub);
			}
		}
	}
}
