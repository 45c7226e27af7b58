using System.Drawing;
using System.Drawing.Drawing2D;

namespace DataNetCommon
{
	/// <summary>
	/// How a list icon is drawn.
	/// </summary>
	public enum IconRender
	{
		/// <summary>
		/// Its path filled with its colour.
		/// </summary>
		Path
	}

	/// <summary>
	/// An icon shown beside the items of a list: a shape (ThePath, in a 32x32 box) and its colour.
	/// </summary>
	public class DataNetIcon
	{
		public IconRender TheRender;
		public Color TheColor;
		public GraphicsPath ThePath;

		public DataNetIcon()
		{
			TheRender = IconRender.Path;
			TheColor = Color.Black;
			ThePath = new GraphicsPath();
		}
	}
}
