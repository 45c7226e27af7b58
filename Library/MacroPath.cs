using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

namespace Library
{
	/// <summary>
	/// A macro item that draws a path in macro units, in its colour: its outline Wide thick where
	/// Draw is set, its inside where Fill is set. In markup:
	/// &lt;MacroPath Color=".." Points="x,y .." Types="0 1 .." Draw=".." Fill=".." Wide=".."/&gt;,
	/// Types being the GraphicsPath point types; without Types the points make one closed figure.
	/// </summary>
	public class MacroPath : MacroItem
	{
		public GraphicsPath Path = new GraphicsPath();
		public bool Draw;
		public bool Fill;
		public float Wide = 0.01f;

		public static string MarkupName
		{
			get { return "MacroPath"; }
		}

		public override XmlElement MakeElement(XmlElement e_root)
		{
			return (XmlElement)e_root.AppendChild(e_root.OwnerDocument.CreateElement(MarkupName));
		}

		public override void MarkupOut(XmlElement e)
		{
			base.MarkupOut(e);
			string[] types = Array.ConvertAll(Path.PathTypes, t => t.ToString());
			e.SetAttribute("Points", MyDrawing.ToString(Path.PathPoints));
			e.SetAttribute("Types", String.Join(" ", types));
			e.SetAttribute("Draw", MyConvert.ToString(Draw));
			e.SetAttribute("Fill", MyConvert.ToString(Fill));
			e.SetAttribute("Wide", MyConvert.ToString(Wide));
		}

		public override void MarkupIn(XmlElement e)
		{
			base.MarkupIn(e);
			if (e.HasAttribute("Points"))
			{
				PointF[] points = MyDrawing.ToPoints(e.GetAttribute("Points"));
				if (e.HasAttribute("Types"))
				{
					string[] s = e.GetAttribute("Types").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					Path = new GraphicsPath(points, Array.ConvertAll(s, Byte.Parse));
				}
				else
				{
					Path = new GraphicsPath();
					Path.AddPolygon(points);
				}
			}
			if (e.HasAttribute("Draw")) Draw = MyConvert.ToBoolean(e.GetAttribute("Draw"));
			if (e.HasAttribute("Fill")) Fill = MyConvert.ToBoolean(e.GetAttribute("Fill"));
			if (e.HasAttribute("Wide")) Wide = MyConvert.ToSingle(e.GetAttribute("Wide"));
		}
	}
}
