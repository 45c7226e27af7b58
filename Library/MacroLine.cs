using System.Collections;
using System.Drawing;
using System.Xml;

namespace Library
{
	/// <summary>
	/// A macro item that draws a line through its points (PointF in macro units), Wide thick,
	/// in its colour. In markup: &lt;MacroLine Color=".." Points="x,y x,y .." Wide=".."/&gt;.
	/// </summary>
	public class MacroLine : MacroItem
	{
		public ArrayList List = new ArrayList();
		public float Wide = 0.01f;

		public static string MarkupName
		{
			get { return "MacroLine"; }
		}

		public override XmlElement MakeElement(XmlElement e_root)
		{
			return (XmlElement)e_root.AppendChild(e_root.OwnerDocument.CreateElement(MarkupName));
		}

		public override void MarkupOut(XmlElement e)
		{
			base.MarkupOut(e);
			e.SetAttribute("Points", MyDrawing.ToString((PointF[])List.ToArray(typeof(PointF))));
			e.SetAttribute("Wide", MyConvert.ToString(Wide));
		}

		public override void MarkupIn(XmlElement e)
		{
			base.MarkupIn(e);
			if (e.HasAttribute("Points")) List = new ArrayList(MyDrawing.ToPoints(e.GetAttribute("Points")));
			if (e.HasAttribute("Wide")) Wide = MyConvert.ToSingle(e.GetAttribute("Wide"));
		}
	}
}
