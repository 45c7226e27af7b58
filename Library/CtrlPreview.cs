using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Library
{
	/// <summary>
	/// Raised when a hot spot of a preview is clicked.
	/// </summary>
	public delegate void CallbackPreviewHotSpot(CtrlPreview preview, CanvasSigTag tag);

	/// <summary>
	/// Shows pages one under the other, scrolling, with hot spots on them: an active hot spot is
	/// outlined in its tag's colour, and a click on it raises HotSpotClick.
	/// </summary>
	public class CtrlPreview : UserControl
	{
		/// <summary>
		/// The space around each page, in pixels.
		/// </summary>
		protected const int Gap = 10;

		private class HotSpot
		{
			public int page;
			public RectangleF area;
			public CanvasSigTag tag;
			public bool active;
		}

		private List<Bitmap> pages = new List<Bitmap>();
		private List<HotSpot> spots = new List<HotSpot>();
		private bool suspended;

		public event CallbackPreviewHotSpot HotSpotClick;

		public CtrlPreview()
		{
			AutoScroll = true;
			DoubleBuffered = true;
			BackColor = Color.Gray;
		}

		/// <summary>
		/// Stops laying out and painting until Resume.
		/// </summary>
		public void Suspend()
		{
			suspended = true;
		}

		public void Resume()
		{
			suspended = false;
			Arrange();
		}

		/// <summary>
		/// Adds a page; gives its index.
		/// </summary>
		public int Add(Bitmap page)
		{
			pages.Add(page);
			if (!suspended) Arrange();
			return pages.Count - 1;
		}

		/// <summary>
		/// Adds a hot spot on a page: area is in fractions of the page's width and height.
		/// </summary>
		public void HotSpotAdd(int page, RectangleF area, CanvasSigTag tag, bool active)
		{
			HotSpot s = new HotSpot();
			s.page = page;
			s.area = area;
			s.tag = tag;
			s.active = active;
			spots.Add(s);
			if (!suspended) Invalidate();
		}

		private void Arrange()
		{
			int w = 0;
			int h = Gap;
			foreach (Bitmap b in pages)
			{
				w = System.Math.Max(w, b.Width + 2 * Gap);
				h += b.Height + Gap;
			}
			AutoScrollMinSize = new Size(w, h);
			Invalidate();
		}

		private Rectangle PageRect(int index)
		{
			int y = Gap;
			for (int i = 0; i < index; i++) y += pages[i].Height + Gap;
			return new Rectangle(Gap, y, pages[index].Width, pages[index].Height);
		}

		private Rectangle SpotRect(HotSpot s)
		{
			Rectangle p = PageRect(s.page);
			return Rectangle.Round(new RectangleF(p.X + s.area.X * p.Width, p.Y + s.area.Y * p.Height, s.area.Width * p.Width, s.area.Height * p.Height));
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (suspended) return;
			e.Graphics.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
			for (int i = 0; i < pages.Count; i++) e.Graphics.DrawImage(pages[i], PageRect(i));
			foreach (HotSpot s in spots)
			{
				if (!s.active) continue;
				using (Pen pen = new Pen(s.tag.color, 2))
				{
					pen.DashStyle = DashStyle.Dash;
					e.Graphics.DrawRectangle(pen, SpotRect(s));
				}
			}
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			Point p = new Point(e.X - AutoScrollPosition.X, e.Y - AutoScrollPosition.Y);
			foreach (HotSpot s in spots)
			{
				if (s.active && SpotRect(s).Contains(p) && HotSpotClick != null) HotSpotClick(this, s.tag);
			}
		}
	}
}
