/*
 * Defines a fixed grey Check-shape path icon on a 32 by 32 square.
 */
using System.Drawing;
using Library;
using DataNetCommon;

namespace MelmeVex
{
	public class IconIssued : DataNetIcon
	{
		public IconIssued() : base()
		{
			this.TheRender = IconRender.Path;
			this.TheColor = Color.FromArgb(96,96,96);
			this.ThePath = AutoShape.Check(new RectangleF(0F,0F,32F,32F));
		}
	}
}
