using System.Drawing;
using System.Xml;

namespace Library
{
	/// <summary>
	/// A macro item that fills a rectangle of the macro: ThePoint is its top left corner and
	/// TheSize its size, in macro units (markup attributes Point="x,y" and Size="w,h").
	/// </summary>
	public abstract class MacroBox : MacroItem
	{
		public PointF ThePoint;
		public SizeF TheSize;

		public RectangleF GetRect()
		{
			return new RectangleF(ThePoint, TheSize);
		}

		public override void MarkupOut(XmlElement e)
		{
			base.MarkupOut(e);
			e.SetAttribute("Point", MyDrawing.ToString(ThePoint));
			e.SetAttribute("Size", MyDrawing.ToString(new PointF(TheSize.Width, TheSize.Height)));
		}

		public override void MarkupIn(XmlElement e)
		{
			base.MarkupIn(e);
			if (e.HasAttribute("Point")) ThePoint = MyDrawing.ToPointF(e.GetAttribute("Point"));
			if (e.HasAttribute("Size")) TheSize = new SizeF(MyDrawing.ToPointF(e.GetAttribute("Size")));
		}
	}
}
