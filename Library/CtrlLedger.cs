using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Library
{
	/// <summary>
	/// Horizontal alignment of a cell's text, as the number CtrlLedger.CellAlignX takes: Left 0,
	/// Center (also named Centered) 1, Right 2.
	/// </summary>
	public static class LedgerAlignX
	{
		public const int Left = 0;
		public const int Center = 1;
		public const int Centered = Center;
		public const int Right = 2;
	}

	/// <summary>
	/// Vertical alignment of a cell's text in its row, as the number CtrlLedger.CellAlignY takes:
	/// Center 0, Bottom 1.
	/// </summary>
	public static class LedgerAlignY
	{
		public const int Center = 0;
		public const int Bottom = 1;
	}

	/// <summary>
	/// What a click on a body row of a ledger selects: None (also NONE, Off) nothing, Row (also
	/// ByRow, Selection) that row.
	/// </summary>
	public enum LedgerAutoSelect
	{
		None = 0,
		NONE = None,
		Off = None,
		Row = 1,
		ByRow = Row,
		Selection = Row
	}

	/// <summary>
	/// The lines a ledger draws between its cells: None (also NONE) draws none.
	/// </summary>
	public enum LedgerGridLines
	{
		None = 0,
		NONE = None
	}

	/// <summary>
	/// Raised by a double click on a body cell: x is its column, y its row in the grid.
	/// </summary>
	public delegate void EventLedgerDoubleClick(int x, int y);

	/// <summary>
	/// Raised by a click on a link cell (SetAsLink): x is its column, y its row in the grid.
	/// </summary>
	public delegate void EventLedgerLinkClick(int x, int y, MouseButtons b);

	/// <summary>
	/// Raised when a click changes the selected row.
	/// </summary>
	public delegate void EventLedgerSelectChange();

	/// <summary>
	/// A grid of text cells, grid[column, row] with both counted from 1, that draws and scrolls
	/// itself. The first HeadingSize rows stay at the top and the last FootnoteSize rows stay under
	/// the body, at the bottom while the body scrolls; the body rows between them are counted from 0
	/// by SelectedY. A cell takes the format (font, alignment, colours) set before it is written.
	/// </summary>
	public class CtrlLedger : UserControl
	{
		private class Cell
		{
			public string text;
			public Font font;
			public int align_x;
			public int align_y;
			public Color fore;
			public Color back;
			public bool link;
		}

		private Dictionary<Point, Cell> cells = new Dictionary<Point, Cell>();
		private Dictionary<int, int> widths = new Dictionary<int, int>();
		private Dictionary<int, int> heights = new Dictionary<int, int>();
		private Dictionary<string, Font> fonts = new Dictionary<string, Font>();
		private HScrollBar bar_x = new HScrollBar();
		private VScrollBar bar_y = new VScrollBar();
		private ToolTip tip = new ToolTip();
		private int columns;
		private int rows;
		private int heading_size;
		private int footnote_size;
		private int selected_y = -1;
		private int scroll_x;
		private int scroll_y;
		private int hot_row;
		private Point tip_cell;
		private Point into_view;
		private Size view;
		private bool suspended;

		public event EventLedgerDoubleClick CellDoubleClick;
		public event EventLedgerLinkClick LinkClick;
		public event EventLedgerSelectChange SelectChange;

		public CtrlLedger()
		{
			DoubleBuffered = true;
			ResizeRedraw = true;
			bar_x.ValueChanged += delegate { scroll_x = bar_x.Value; Invalidate(); };
			bar_y.ValueChanged += delegate { scroll_y = bar_y.Value; Invalidate(); };
			Controls.Add(bar_x);
			Controls.Add(bar_y);
			SelectedX = -1;
		}

		/// <summary>
		/// The font of the cells written next: its name (else the control's), size in points (else
		/// the control's), bold, italic and underline.
		/// </summary>
		public string FontName { get; set; }
		public int FontSize { get; set; }
		public bool FontBold { get; set; }
		public bool FontItalic { get; set; }
		public bool FontUnder { get; set; }

		/// <summary>
		/// The alignment of the cells written next (LedgerAlignX, LedgerAlignY).
		/// </summary>
		public int CellAlignX { get; set; }
		public int CellAlignY { get; set; }

		/// <summary>
		/// The colours of the cells written next: text (empty: ForeColor), and back (empty: none).
		/// </summary>
		public Color ColorOfText { get; set; }
		public Color ColorOfBack { get; set; }

		/// <summary>
		/// Whether a click selects a body row.
		/// </summary>
		public LedgerAutoSelect AutoSelect { get; set; }

		public LedgerGridLines GridLines { get; set; }

		/// <summary>
		/// Whether a scroll bar shows when the grid is wider or taller than the control.
		/// </summary>
		public bool CanScrollH { get; set; }
		public bool CanScrollV { get; set; }

		/// <summary>
		/// Shades the heading and footnote rows and lines them off from the body.
		/// </summary>
		public bool Effects { get; set; }

		/// <summary>
		/// Lights up the body row under the mouse.
		/// </summary>
		public bool HotTracking { get; set; }

		/// <summary>
		/// Shows the whole text of a cell too narrow for it when the mouse rests on it.
		/// </summary>
		public bool TipActive { get; set; }

		/// <summary>
		/// Draws the grid on the window colour instead of BackColor.
		/// </summary>
		public bool UseVisualStyleBackColor { get; set; }

		/// <summary>
		/// The column of the last click that selected a row; -1 for none.
		/// </summary>
		public int SelectedX { get; set; }

		/// <summary>
		/// The selected body row, counted from 0 (grid row HeadingSize + 1); -1 for none.
		/// </summary>
		public int SelectedY
		{
			get { return selected_y; }
			set
			{
				selected_y = value;
				Changed();
			}
		}

		/// <summary>
		/// The number of heading rows, from row 1.
		/// </summary>
		public int HeadingSize
		{
			get { return heading_size; }
			set
			{
				heading_size = value;
				Changed();
			}
		}

		/// <summary>
		/// The number of footnote rows, the last rows of the grid.
		/// </summary>
		public int FootnoteSize
		{
			get { return footnote_size; }
			set
			{
				footnote_size = value;
				Changed();
			}
		}

		/// <summary>
		/// The text of cell [x, y]; writing it gives the cell the current format.
		/// </summary>
		public string this[int x, int y]
		{
			get
			{
				Cell c;
				return cells.TryGetValue(new Point(x, y), out c) ? c.text : String.Empty;
			}
			set { Write(x, y, value, false); }
		}

		/// <summary>
		/// Writes cell [x, y] as a link: underlined, blue, raising LinkClick when clicked.
		/// </summary>
		public void SetAsLink(int x, int y, string text)
		{
			Write(x, y, text, true);
		}

		private void Write(int x, int y, string text, bool link)
		{
			FontStyle style = (FontBold ? FontStyle.Bold : FontStyle.Regular)
				| (FontItalic ? FontStyle.Italic : FontStyle.Regular)
				| (FontUnder || link ? FontStyle.Underline : FontStyle.Regular);
			string name = FontName ?? Font.Name;
			float size = FontSize > 0 ? FontSize : Font.Size;
			string key = name + "|" + size + "|" + style;
			Cell c = new Cell();
			if (!fonts.TryGetValue(key, out c.font))
				fonts[key] = c.font = new Font(name, size, style);
			c.text = text ?? String.Empty;
			c.align_x = CellAlignX;
			c.align_y = CellAlignY;
			c.fore = link ? Color.Blue : ColorOfText;
			c.back = ColorOfBack;
			c.link = link;
			cells[new Point(x, y)] = c;
			columns = Math.Max(columns, x);
			rows = Math.Max(rows, y);
			Changed();
		}

		/// <summary>
		/// Sets the width of column x in pixels.
		/// </summary>
		public void XSize(int x, int width)
		{
			widths[x] = width;
			columns = Math.Max(columns, x);
			Changed();
		}

		/// <summary>
		/// Sets the height of row y in pixels.
		/// </summary>
		public void YSize(int y, int height)
		{
			heights[y] = height;
			rows = Math.Max(rows, y);
			Changed();
		}

		public int GetXSize(int x)
		{
			int w;
			widths.TryGetValue(x, out w);
			return w;
		}

		public int GetYSize(int y)
		{
			int h;
			heights.TryGetValue(y, out h);
			return h;
		}

		/// <summary>
		/// The width of the widest text in column x.
		/// </summary>
		public int XAuto(int x)
		{
			int w = 0;
			foreach (KeyValuePair<Point, Cell> p in cells)
			{
				if (p.Key.X == x)
					w = Math.Max(w, TextWidth(p.Value));
			}
			return w;
		}

		/// <summary>
		/// The height of the tallest font in row y.
		/// </summary>
		public int YAuto(int y)
		{
			int h = 0;
			foreach (KeyValuePair<Point, Cell> p in cells)
			{
				if (p.Key.Y == y)
					h = Math.Max(h, p.Value.font.Height);
			}
			return h;
		}

		/// <summary>
		/// Stops laying out and drawing changes until Resume.
		/// </summary>
		public void Suspend()
		{
			suspended = true;
		}

		public void Resume()
		{
			suspended = false;
			Changed();
			into_view = Point.Empty;
		}

		/// <summary>
		/// Empties the grid (cells, sizes, heading and footnote rows, selection, scrolling) and
		/// sets the format of the next cells back to the control's font and colours.
		/// </summary>
		public void Reset()
		{
			cells.Clear();
			widths.Clear();
			heights.Clear();
			columns = 0;
			rows = 0;
			heading_size = 0;
			footnote_size = 0;
			selected_y = -1;
			SelectedX = -1;
			scroll_x = 0;
			scroll_y = 0;
			into_view = Point.Empty;
			FontName = null;
			FontSize = 0;
			FontBold = false;
			FontItalic = false;
			FontUnder = false;
			CellAlignX = LedgerAlignX.Left;
			CellAlignY = LedgerAlignY.Center;
			ColorOfText = Color.Empty;
			ColorOfBack = Color.Empty;
			Changed();
		}

		/// <summary>
		/// Scrolls cell [x, y] into view (again at Resume, when the sizes are known) and gives its
		/// place in the control.
		/// </summary>
		public Point BringIntoView(int x, int y)
		{
			into_view = new Point(x, y);
			Arrange();
			if (!suspended)
			{
				into_view = Point.Empty;
				Invalidate();
			}
			return CellBounds(x, y).Location;
		}

		private void Changed()
		{
			if (suspended)
				return;
			Arrange();
			Invalidate();
		}

		private static int Sum(Dictionary<int, int> sizes, int from, int to)
		{
			int s = 0;
			int v;
			for (int i = from; i <= to; i++)
			{
				if (sizes.TryGetValue(i, out v))
					s += v;
			}
			return s;
		}

		private bool IsBody(int y)
		{
			return y > heading_size && y <= rows - footnote_size;
		}

		private int HeadHeight()
		{
			return Sum(heights, 1, heading_size);
		}

		private int FootHeight()
		{
			return Sum(heights, rows - footnote_size + 1, rows);
		}

		private int FootTop()
		{
			return Math.Min(HeadHeight() + Sum(heights, heading_size + 1, rows - footnote_size) - scroll_y, view.Height - FootHeight());
		}

		/// <summary>
		/// Lays out the scroll bars for the grid's size and keeps the scrolling in range.
		/// </summary>
		private void Arrange()
		{
			int w = Sum(widths, 1, columns);
			int h = Sum(heights, 1, rows);
			bool show_x = false;
			bool show_y = false;
			for (int i = 0; i < 2; i++)
			{
				show_y = CanScrollV && h > ClientSize.Height - (show_x ? bar_x.Height : 0);
				show_x = CanScrollH && w > ClientSize.Width - (show_y ? bar_y.Width : 0);
			}
			view = new Size(ClientSize.Width - (show_y ? bar_y.Width : 0), ClientSize.Height - (show_x ? bar_x.Height : 0));
			int body = Sum(heights, heading_size + 1, rows - footnote_size);
			int body_view = Math.Max(0, view.Height - HeadHeight() - FootHeight());
			if (into_view.Y > 0)
			{
				int left = Sum(widths, 1, into_view.X - 1);
				scroll_x = Math.Max(Math.Min(scroll_x, left), left + GetXSize(into_view.X) - view.Width);
				if (IsBody(into_view.Y))
				{
					int top = Sum(heights, heading_size + 1, into_view.Y - 1);
					scroll_y = Math.Max(Math.Min(scroll_y, top), top + GetYSize(into_view.Y) - body_view);
				}
			}
			scroll_x = show_x ? Math.Max(0, Math.Min(scroll_x, w - view.Width)) : 0;
			scroll_y = show_y ? Math.Max(0, Math.Min(scroll_y, body - body_view)) : 0;
			SetBar(bar_x, show_x, w, view.Width, scroll_x);
			SetBar(bar_y, show_y, body, body_view, scroll_y);
			bar_x.Bounds = new Rectangle(0, view.Height, view.Width, bar_x.Height);
			bar_y.Bounds = new Rectangle(view.Width, 0, bar_y.Width, view.Height);
		}

		private void SetBar(ScrollBar bar, bool show, int total, int page, int value)
		{
			bar.Visible = show;
			if (show)
			{
				bar.Maximum = total - 1;
				bar.LargeChange = Math.Max(1, page);
				bar.SmallChange = Font.Height;
				bar.Value = value;
			}
		}

		/// <summary>
		/// The area of the control that row y is drawn in: the heading, the body or the footnote.
		/// </summary>
		private Rectangle Band(int y)
		{
			int head = HeadHeight();
			int foot = FootTop();
			if (IsBody(y))
				return new Rectangle(0, head, view.Width, foot - head);
			if (y <= heading_size)
				return new Rectangle(0, 0, view.Width, head);
			return new Rectangle(0, foot, view.Width, view.Height - foot);
		}

		private Rectangle CellBounds(int x, int y)
		{
			int top;
			if (y <= heading_size)
				top = Sum(heights, 1, y - 1);
			else if (IsBody(y))
				top = HeadHeight() - scroll_y + Sum(heights, heading_size + 1, y - 1);
			else
				top = FootTop() + Sum(heights, rows - footnote_size + 1, y - 1);
			return new Rectangle(Sum(widths, 1, x - 1) - scroll_x, top, GetXSize(x), GetYSize(y));
		}

		/// <summary>
		/// The cell [x, y] at a point of the control; Point.Empty for none.
		/// </summary>
		private Point HitTest(Point p)
		{
			for (int y = 1; y <= rows; y++)
			{
				Rectangle r = CellBounds(1, y);
				if (!Band(y).Contains(p) || p.Y < r.Top || p.Y >= r.Bottom)
					continue;
				for (int x = 1; x <= columns; x++)
				{
					if (CellBounds(x, y).Contains(p))
						return new Point(x, y);
				}
			}
			return Point.Empty;
		}

		private static TextFormatFlags Flags(Cell c)
		{
			TextFormatFlags f = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine;
			if (c.align_x == LedgerAlignX.Center)
				f |= TextFormatFlags.HorizontalCenter;
			else if (c.align_x == LedgerAlignX.Right)
				f |= TextFormatFlags.Right;
			f |= c.align_y == LedgerAlignY.Bottom ? TextFormatFlags.Bottom : TextFormatFlags.VerticalCenter;
			return f;
		}

		private static int TextWidth(Cell c)
		{
			return c.text.Length == 0 ? 0 : TextRenderer.MeasureText(c.text, c.font, Size.Empty, Flags(c)).Width;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			if (UseVisualStyleBackColor)
				g.Clear(SystemColors.Window);
			int width = Sum(widths, 1, columns);
			for (int y = 1; y <= rows; y++)
			{
				Rectangle band = Band(y);
				Rectangle line = CellBounds(1, y);
				line.Width = width;
				bool selected = IsBody(y) && y - heading_size - 1 == selected_y;
				g.SetClip(band);
				if (selected)
					g.FillRectangle(SystemBrushes.Highlight, line);
				else if (HotTracking && IsBody(y) && y == hot_row)
				{
					using (SolidBrush b = new SolidBrush(Color.FromArgb(48, SystemColors.Highlight)))
						g.FillRectangle(b, line);
				}
				else if (Effects && !IsBody(y))
					g.FillRectangle(SystemBrushes.ControlLight, line);
				for (int x = 1; x <= columns; x++)
				{
					Cell c;
					if (!cells.TryGetValue(new Point(x, y), out c))
						continue;
					Rectangle r = CellBounds(x, y);
					if (!selected && !c.back.IsEmpty)
					{
						using (SolidBrush b = new SolidBrush(c.back))
							g.FillRectangle(b, r);
					}
					Color fore = selected ? SystemColors.HighlightText : c.fore.IsEmpty ? ForeColor : c.fore;
					TextRenderer.DrawText(g, c.text, c.font, r, fore, Flags(c));
				}
				g.ResetClip();
				if (Effects && y == heading_size)
					g.DrawLine(SystemPens.ControlDark, 0, band.Bottom - 1, width - scroll_x, band.Bottom - 1);
				if (Effects && footnote_size > 0 && y == rows)
					g.DrawLine(SystemPens.ControlDark, 0, band.Top, width - scroll_x, band.Top);
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			Changed();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Point c = HitTest(e.Location);
			if (AutoSelect != LedgerAutoSelect.None && IsBody(c.Y) && c.Y - heading_size - 1 != selected_y)
			{
				SelectedX = c.X;
				selected_y = c.Y - heading_size - 1;
				Invalidate();
				if (SelectChange != null)
					SelectChange();
			}
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			Point p = HitTest(e.Location);
			Cell c;
			if (cells.TryGetValue(p, out c) && c.link && LinkClick != null)
				LinkClick(p.X, p.Y, e.Button);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			Point p = HitTest(e.Location);
			if (IsBody(p.Y) && CellDoubleClick != null)
				CellDoubleClick(p.X, p.Y);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			Point p = HitTest(e.Location);
			Cell c;
			cells.TryGetValue(p, out c);
			Cursor = c != null && c.link ? Cursors.Hand : Cursors.Default;
			if (HotTracking && p.Y != hot_row)
			{
				hot_row = p.Y;
				Invalidate();
			}
			if (TipActive && p != tip_cell)
			{
				tip_cell = p;
				tip.SetToolTip(this, c != null && TextWidth(c) > GetXSize(p.X) ? c.text : null);
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			hot_row = 0;
			Invalidate();
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			scroll_y -= e.Delta / 120 * 3 * Font.Height;
			Changed();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				foreach (Font f in fonts.Values)
					f.Dispose();
				tip.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
