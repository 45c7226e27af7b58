/*
 * Turns scaled macro drawings into page content, and manages named signature boxes with their
 * linked date fields, page and column settings, nested transactions, printing, preview and
 * serialized output. PutMacro fits a macro's aspect ratio inside a pixel box. It maps each item's
 * fractional coordinates into that box and appends text, line, polygon and image items to the
 * shared contents list, calling Dirty for each one. Signature boxes and date fields live in the
 * sigcaps and sigdates lists and are found by name. A date field refers to its box by name through
 * link, so SetSigCap updates every date that names it. TransStart records the list sizes and a
 * state copy so TransStop can roll them back, and Delete refuses to run while a transaction is
 * open.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using System.Windows.Forms;
using Microsoft.Win32;
using Library;
using Window = System.Windows.Window;

namespace Library
{
    public partial class Canvas
    {
        /// <summary>
        /// Fits the macro, whose Ratio is width over height, centred inside the box px,py,sx,sy.
        /// The fitted box nx,ny,nsx,nsy then scales every item's 0..1 coordinates. Example: a
        /// 200x100 box has aspect 2.0. With Ratio 1.0 the first branch runs, giving span 100, nx =
        /// px+50, nsx 100 and nsy 100, so the drawing is padded equally left and right.
        /// </summary>
        public void PutMacro(int px, int py, int sx, int sy, MacroList macro)
        {
            int i, j, k;

            //Calculate the place in the document we draw to
            int pagenum = this.PageNumber;
            int nx = 0;
            int ny = 0;
            int nsx = 0;
            int nsy = 0;

            float aspect = (float)sx / (float)sy;
            // A box wider than the macro keeps the full height and centres horizontally. Otherwise
            // it keeps the full width and centres vertically. Either way the drawing is not
            // stretched.
            if (aspect > macro.Ratio)
            {
                int span = (int)(sy * macro.Ratio);
                nx = px + (sx - span) / 2;
                ny = py;
                nsx = span;
                nsy = sy;
            }
            else
            {
                int span = (int)(sx / macro.Ratio);
                nx = px;
                ny = py + (sy - span) / 2;
                nsx = sx;
                nsy = span;
            }

            // Each item's runtime type picks what is emitted below. An item of a type not tested
            // here adds nothing.
            for (k = 0, j = macro.Count; k < j; k++)
            {
                MacroItem m = macro[k];
                if (m is MacroText)
                {
                    MacroText mt = (MacroText)m;
                    // Empty text or a zero font size emits nothing for this item.
                    if ((mt.Text.Length > 0) && (mt.FSize > 0f))
                    {
                        //Use the dimensions
                        RectangleF dim = mt.GetRect(macro);
                        // GetRect gives fractions of the fitted box. Example: dim.X 0.25 with nsx
                        // 100 puts the text 25 pixels right of nx.
                        int fx = nx + (int)(nsx * dim.X);
                        int fy = ny + (int)(nsy * dim.Y);
                        int fsx = (int)(nsx * dim.Width);
                        int fsy = (int)(nsy * dim.Height);
                        Rectangle chunk = new Rectangle(fx, fy, fsx, fsy);

                        //Get the font height
                        int ppem = (int)(mt.FSize * nsy) / 20;

                        //Get the font face
                        bool bold = ((mt.FStyle & FontStyle.Bold) == 0 ? false : true);
                        bool under = ((mt.FStyle & FontStyle.Underline) == 0 ? false : true);
                        bool italic = ((mt.FStyle & FontStyle.Italic) == 0 ? false : true);

                        bool super = false;
                        bool sub = false;

                        // The font height is (int)(FSize*nsy)/20, truncated before the division.
                        // Example: FSize 2 and nsy 100 give 200/20 = 10. Superscript and subscript
                        // are always off for macro text. LoadFont returns the index kept in fnum.
                        int bfnum = LoadFont(mt.FName, ppem, bold, under, italic, super, sub);

                        //Emit a line of text to the document
                        MyWord t = new MyWord();
                        t.page = pagenum;
                        t.pdraw = chunk.Location;
                        t.sdraw = chunk.Size;
                        t.c_text = mt.TheColor;
                        t.fnum = bfnum;
                        t.text = mt.Text;
                        // The page is marked dirty with ColorTest's result for this colour before
                        // the item joins contents.
                        Dirty(t.page, ColorTest(t.c_text));
                        contents.Add(t);
                    }
                }

                if (m is MacroLine)
                {
                    MacroLine mt = (MacroLine)m;
                    // A line needs at least two points. A single point or an empty list emits
                    // nothing.
                    if (mt.List.Count > 1)
                    {
                        //Narrow down the line width
                        int wide = (int)(mt.Wide * nsy);
                        // The width scales with the fitted height and is clamped to 1..360.
                        // Example: Wide 0.01 with nsy 200 gives 2, and 0.001 with nsy 200 gives 0,
                        // which becomes 1.
                        if (wide < 1) wide = 1;
                        if (wide > 360) wide = 360;

                        //Draw the list of lines
                        for (i = 1; i < mt.List.Count; i++)
                        {
                            // Each consecutive point pair becomes its own MyLine, so n points give
                            // n-1 segments with the same width and colour.
                            PointF ta1 = (PointF)mt.List[i - 1];
                            PointF ta2 = (PointF)mt.List[i];

                            MyLine t = new MyLine();
                            t.page = pagenum;
                            t.a.X = nx + (int)(ta1.X * nsx);
                            t.a.Y = ny + (int)(ta1.Y * nsy);
                            t.b.X = nx + (int)(ta2.X * nsx);
                            t.b.Y = ny + (int)(ta2.Y * nsy);
                            t.wide = wide;
                            t.c_line = mt.TheColor;
                            Dirty(t.page, ColorTest(t.c_line));
                            contents.Add(t);
                        }
                    }
                }

                if (m is MacroPath)
                {
                    MacroPath mt = (MacroPath)m;
                    // Works on a new GraphicsPath built from the macro's points and types, so
                    // flattening curves into straight runs leaves mt.Path unchanged. The copy is
                    // disposed once its points are read.
                    GraphicsPath path = new GraphicsPath(mt.Path.PathPoints, mt.Path.PathTypes);
                    path.Flatten();
                    PointF[] points = path.PathPoints;
                    path.Dispose();
                    // Fewer than two flattened points emits no polygon.
                    if (points.Length > 1)
                    {
                        //Narrow down the line width
                        int wide = (int)(mt.Wide * nsy);
                        if (wide < 1) wide = 1;
                        if (wide > 360) wide = 360;

                        //Do the simple polygon
                        MyPoly t = new MyPoly();
                        t.page = pagenum;
                        t.points = new Point[points.Length];
                        for (i = 0; i < points.Length; i++)
                        {
                            t.points[i].X = nx + (int)(points[i].X * nsx);
                            t.points[i].Y = ny + (int)(points[i].Y * nsy);
                        }
                        t.wide = wide;
                        t.d_line = mt.Draw;
                        t.d_fill = mt.Fill;
                        t.c_line = mt.TheColor;
                        // Outline and fill share TheColor. Dirty is called only for the parts
                        // whose draw flag is set.
                        t.c_fill = mt.TheColor;
                        if (t.d_line)
                            Dirty(t.page, ColorTest(t.c_line));
                        if (t.d_fill)
                            Dirty(t.page, ColorTest(t.c_fill));
                        contents.Add(t);
                    }
                }

                if (m is MacroImage)
                {
                    MacroImage mt = (MacroImage)m;
                    Bitmap image = mt.TheImage;
                    if (image != null)
                    {
                        //Use the dimensions
                        RectangleF dim = mt.GetRect();
                        int fx = nx + (int)(nsx * dim.X);
                        int fy = ny + (int)(nsy * dim.Y);
                        int fsx = (int)(nsx * dim.Width);
                        int fsy = (int)(nsy * dim.Height);
                        Rectangle chunk = new Rectangle(fx, fy, fsx, fsy);

                        //Emit the image to the document
                        MyImage t = new MyImage();
                        t.page = pagenum;
                        t.pdraw = chunk.Location;
                        t.sdraw = chunk.Size;
                        // The checksum comes from the bitmap's Tag when it holds a long. Otherwise
                        // Imaging.CRC32 computes it.
                        long crc = 0;
                        if (image.Tag is long)
                            crc = (long)image.Tag;
                        else
                            crc = Imaging.CRC32(image);
                        // A zero checksum skips the duplicate search.
                        if (crc != 0)
                        {
                            // The scan does not stop at a match, so refer ends on the last MyImage
                            // in contents with the same checksum.
                            for (int ix = 0; ix < this.contents.Count; ix++)
                            {
                                MyContent saw = (MyContent)contents[ix];
                                if (saw is MyImage)
                                    if (((MyImage)saw).crc == crc)
                                        t.refer = ix;
                            }
                        }
                        // Only an image with no earlier match keeps the bitmap and checksum. A
                        // match stores just the index of that earlier item. The canvas owns a
                        // copy, so the macro keeps its own picture.
                        if (t.refer == -1)
                        {
                            t.crc = crc;
                            t.cache = mt.Cache;
                            t.bshow = new Bitmap(image);
                        }
                        // Images mark the page with the fixed value 2 rather than a ColorTest
                        // result.
                        Dirty(t.page, 2);
                        contents.Add(t);
                    }
                }

                // A nested macro is fitted into its own sub-rectangle by a recursive call. It uses
                // its own Ratio there, so it may be padded again inside that rectangle.
                if (m is MacroSub)
                {
                    MacroSub mt = (MacroSub)m;
                    MacroList submacro = mt.TheMacro;
                    if (submacro != null)
                    {
                        //Use the dimensions
                        RectangleF dim = mt.GetRect();
                        int fx = nx + (int)(nsx * dim.X);
                        int fy = ny + (int)(nsy * dim.Y);
                        int fsx = (int)(nsx * dim.Width);
                        int fsy = (int)(nsy * dim.Height);
                        Rectangle chunk = new Rectangle(fx, fy, fsx, fsy);

                        PutMacro(chunk.X, chunk.Y, chunk.Width, chunk.Height, submacro);
                    }
                }
            }
        }

        /// <summary>
        /// Forwards to the integer overload with the point and size split into coordinates.
        /// </summary>
        public void PutSigCap(Point pdraw, Size sdraw, string name, bool system, bool certify)
        {
            PutSigCap(pdraw.X, pdraw.Y, sdraw.Width, sdraw.Height, name, system, certify);
        }

        /// <summary>
        /// Names must be unique among signature boxes, or this throws. A px or py of 0 means take
        /// that coordinate from the cursor, so a box cannot be placed at exactly 0 on either axis.
        /// The box goes on state.page.number, and its ink is the current text colour.
        /// </summary>
        public void PutSigCap(int px, int py, int sx, int sy, string name, bool system, bool certify)
        {
            if (FindSigCap(name) != null)
                throw new Exception("Library.Canvas.PutSigCap - Duplicate name \"" + name + "\"");
            MySigCap t = new MySigCap();
            t.page = state.page.number;
            if (px == 0)
                t.pdraw.X = state.cursor.pdraw.X;
            else
                t.pdraw.X = px;
            if (py == 0)
                t.pdraw.Y = state.cursor.pdraw.Y;
            else
                t.pdraw.Y = py;
            t.sdraw.Width = sx;
            t.sdraw.Height = sy;
            t.name = name;
            t.system = system;
            t.certify = certify;
            t.c_ink = state.color.c_text;
            Dirty(t.page, ColorTest(t.c_ink));
            sigcaps.Add(t);
        }

        /// <summary>
        /// Joins the names with tabs and splits them again. With no boxes the result is an empty
        /// array, not an array holding one empty string.
        /// </summary>
        public string[] SigCapList()
        {
            string[] list = new string[0];
            string temp = string.Empty;
            foreach (MySigCap t in sigcaps)
            {
                if (temp.Length > 0)
                    temp += '\t';
                temp += t.name;
            }
            if (temp.Length > 0)
                list = temp.Split('\t');
            return list;
        }

        /// <summary>
        /// Returns the names of date fields whose link matches the box name, ignoring case, in the
        /// order they were added.
        /// </summary>
        public string[] SigDateList(string link)
        {
            string[] list = new string[0];
            string temp = string.Empty;
            foreach (MySigDate t in sigdates)
                if (string.Compare(t.link, link, true) == 0)
                {
                    if (temp.Length > 0)
                        temp += '\t';
                    temp += t.name;
                }
            if (temp.Length > 0)
                list = temp.Split('\t');
            return list;
        }

        /// <summary>
        /// True when FindSigCap finds a box of that name.
        /// </summary>
        public bool HasSigCap(string name)
        {
            if (FindSigCap(name) == null)
                return false;
            return true;
        }

        /// <summary>
        /// Throws if the name is unknown. Otherwise returns the object ObjectSigCap builds from the
        /// stored box.
        /// </summary>
        public CanvasSigCap GetSigCap(string name)
        {
            MySigCap t = FindSigCap(name);
            if (t == null)
                throw new Exception("Library.Canvas.GetSigCap - Name \"" + name + "\" not found.");
            return t.ObjectSigCap();
        }

        /// <summary>
        /// Stores the signed flag and the bitmap reference from data. Then every date field linked
        /// to this name, ignoring case, is restamped. A signed box gets the current time and an
        /// unsigned one gets DateTime with zero ticks. Each such field's size is measured again
        /// with its font and the paper's vertical ppi, so the drawn area follows the new text.
        /// </summary>
        public void SetSigCap(string name, CanvasSigCap data)
        {
            MySigCap t = FindSigCap(name);
            if (t == null)
                throw new Exception("Library.Canvas.SetSigCap - Name \"" + name + "\" not found.");
            t.signed = data.signed;
            t.bshow = data.bitmap;

            //Reset the dates
            DateTime curdate = DateTime.Now;
            DateTime nodate = new DateTime(0);
            foreach (MySigDate t3 in sigdates)
                if (string.Compare(name, t3.link, true) == 0)
                {
                    if (t.signed)
                        t3.dshow = curdate;
                    else
                        t3.dshow = nodate;
                    // A throwaway 1x1 bitmap supplies a Graphics for TextSize. Both are disposed
                    // at once for each linked date.
                    Bitmap tempmap = new Bitmap(1, 1);
                    Graphics tempdraw = Graphics.FromImage(tempmap);
                    t3.sdraw = TextSize(t3.text, (MyFont)fonts[t3.fnum], device.paper.ppi.Height, tempdraw);
                    tempdraw.Dispose();
                    tempmap.Dispose();
                }
        }

        /// <summary>
        /// Same lookup and error as GetSigCap, but returns the tag object that ToPreview also
        /// attaches to hotspots.
        /// </summary>
        public CanvasSigTag GetSigTag(string name)
        {
            MySigCap t = FindSigCap(name);
            if (t == null)
                throw new Exception("Library.Canvas.GetSigTag - Name \"" + name + "\" not found.");
            return t.ObjectSigTag();
        }

        public void PutSigDate(string link, string name)
        {
            // The default format string is "d".
            PutSigDate(link, name, "d");
        }

        /// <summary>
        /// Date names must be unique among date fields. The link is stored without checking that a
        /// box of that name exists. The field sits at the cursor with the current font and text
        /// colour, loaded through LoadFont.
        /// </summary>
        public void PutSigDate(string link, string name, string format)
        {
            if (FindSigDate(name) != null)
                throw new Exception("Library.Canvas.PutSigDate - Duplicate name \"" + name + "\"");
            MySigDate t = new MySigDate();
            t.page = state.page.number;
            t.pdraw.X = state.cursor.pdraw.X;
            t.pdraw.Y = state.cursor.pdraw.Y;
            t.link = link;
            t.name = name;
            t.format = format;
            t.fnum = LoadFont(
                state.font.name,
                state.font.size,
                state.font.bold,
                state.font.under,
                state.font.italic,
                state.font.super,
                state.font.sub);
            t.c_text = state.color.c_text;
            Dirty(t.page, ColorTest(t.c_text));
            sigdates.Add(t);
        }

        /// <summary>
        /// True when FindSigDate finds a date field of that name.
        /// </summary>
        public bool HasSigDate(string name)
        {
            if (FindSigDate(name) == null)
                return false;
            return true;
        }

        /// <summary>
        /// Throws when the name is unknown. Otherwise returns the object ObjectSigDate builds.
        /// </summary>
        public CanvasSigDate GetSigDate(string name)
        {
            MySigDate t = FindSigDate(name);
            if (t == null)
                throw new Exception("Library.Canvas.GetSigDate - Name \"" + name + "\" not found.");
            return t.ObjectSigDate();
        }

        public void Append()
        {
            // A new page without a size takes the current page size.
            Append(state.page.psize);
        }

        public void Append(Size psize)
        {
            DoAppend(psize);
        }

        public void Insert(int pnum)
        {
            Insert(pnum, state.page.psize);
        }

        public void Insert(int pnum, Size psize)
        {
            // Inserting is allowed only before an existing page, 1..total, so Append is the way to
            // add past the end.
            if ((pnum < 1) || (pnum > state.page.total))
                throw new Exception("Library.Canvas.Insert - Invalid page");
            DoInsert(pnum, psize);
        }

        public void Delete(int pnum)
        {
            // Deleting shrinks the lists during a transaction, which TransStop's count-based
            // rollback could not undo, so it is refused while any transaction is open.
            if (stack.Count > 0)
                throw new Exception("Library.Canvas.Delete - Cannot delete inside a transaction");
            // The sign of pnum is kept for DoDelete, and its absolute value must name an existing
            // page.
            int test = Math.Abs(pnum);
            if ((test < 1) || (test > state.page.total))
                throw new Exception("Library.Canvas.Delete - Invalid page");

            //Protect against erase while streaming
            TextJustify(true);
            // Justified text and custom output are finished first, so neither is left pointing at
            // the page being erased.
            CustomStop();

            //Jump off the page if we're going to use it's resources
            if (pnum > 0)
            {
                if (state.page.number == test)
                {
                    state.chain.Reset();
                    HomePage();
                }
            }
            else
            {
                if (state.page.number != test)
                {
                    state.chain.Reset();
                    HomePage();
                }
            }

            //Erase the page
            DoDelete(pnum);
        }

        public string GetPageName()
        {
            return GetPageName(this.PageNumber);
        }

        /// <summary>
        /// Only pnum &gt;= 1 is checked here. Numbers past the last page are left to state.page.
        /// </summary>
        public string GetPageName(int pnum)
        {
            if (pnum < 1)
                throw new Exception("Library.Canvas.GetPageName - Invalid page");
            return state.page.GetName(pnum);
        }

        public void SetPageName(string name)
        {
            SetPageName(this.PageNumber, name);
        }

        /// <summary>
        /// The same lower-bound check applies. The name is handed to state.page, and PageMark uses
        /// it as a dictionary key.
        /// </summary>
        public void SetPageName(int pnum, string name)
        {
            if (pnum < 1)
                throw new Exception("Library.Canvas.SetPageName - Invalid page");
            state.page.SetName(pnum, name);
        }

        public Size GetPageSize()
        {
            return GetPageSize(this.PageNumber);
        }

        public Size GetPageSize(int pnum)
        {
            if (pnum < 1)
                throw new Exception("Library.Canvas.GetPageSize - Invalid page");
            return state.page.GetSize(pnum);
        }

        public void SetPageSize(Size psize)
        {
            SetPageSize(this.PageNumber, psize);
        }

        /// <summary>
        /// Changes the stored size for one page. Existing content is not moved or rescaled here.
        /// </summary>
        public void SetPageSize(int pnum, Size psize)
        {
            if (pnum < 1)
                throw new Exception("Library.Canvas.SetPageSize - Invalid page");
            state.page.SetSize(pnum, psize);
        }

        public int GetPageForm()
        {
            return GetPageForm(this.PageNumber);
        }

        public int GetPageForm(int pnum)
        {
            if (pnum < 1)
                throw new Exception("Library.Canvas.GetPageSize - Invalid page");
            return state.page.GetForm(pnum);
        }

        public CanvasRenderMode GetPageRender()
        {
            return GetPageRender(this.PageNumber);
        }

        /// <summary>
        /// Reads the render mode state.page stores for that page.
        /// </summary>
        public CanvasRenderMode GetPageRender(int pnum)
        {
            if (pnum < 1)
                throw new Exception("Library.Canvas.GetPageRender - Invalid page");
            return state.page.GetRender(pnum);
        }

        public void SetPageRender(CanvasRenderMode render)
        {
            SetPageRender(this.PageNumber, render);
        }

        public void SetPageRender(int pnum, CanvasRenderMode render)
        {
            if (pnum < 1)
                throw new Exception("Library.Canvas.SetPageRender - Invalid page");
            state.page.SetRender(pnum, render);
        }

        public Rectangle GetColArea()
        {
            return GetColArea(this.ColumnNumber);
        }

        /// <summary>
        /// The area is always taken on the current page, whatever column is asked for.
        /// </summary>
        public Rectangle GetColArea(int cnum)
        {
            if (cnum < 1)
                throw new Exception("Library.Canvas.GetColArea - Invalid column");
            int pnum = this.PageNumber;
            return state.GetArea(pnum, cnum);
        }

        public int GetColWidth()
        {
            return GetColWidth(this.ColumnNumber);
        }

        /// <summary>
        /// A column past the configured list falls back to the default for the current page. That
        /// default is not stored, so reading never grows the list.
        /// </summary>
        public int GetColWidth(int cnum)
        {
            if (cnum < 1)
                throw new Exception("Library.Canvas.GetColWidth - Invalid column");
            InfoColumn data = null;
            if (cnum > state.column.list.Count)
                data = state.DefInfoColumn(this.PageNumber);
            else
                data = (InfoColumn)state.column.list[cnum - 1];
            return data.width;
        }

        public void SetColWidth(int width)
        {
            SetColWidth(this.ColumnNumber, width);
        }

        /// <summary>
        /// Writing past the list pads it up to cnum, so later reads find real entries.
        /// </summary>
        public void SetColWidth(int cnum, int width)
        {
            if (cnum < 1)
                throw new Exception("Library.Canvas.SetColWidth - Invalid column");
            if (cnum > state.column.list.Count)
            {
                //Create the data for all columns to this one
                InfoColumn addcol = state.DefInfoColumn(this.PageNumber);
                // Every padded entry is a copy of addcol.
                while (cnum > state.column.list.Count)
                    state.column.list.Add(new InfoColumn(addcol));
            }
            InfoColumn data = (InfoColumn)state.column.list[cnum - 1];
            data.width = width;
        }

        public int GetColSpace()
        {
            return GetColSpace(this.ColumnNumber);
        }

        /// <summary>
        /// Same fallback as GetColWidth, but returns the gap value.
        /// </summary>
        public int GetColSpace(int cnum)
        {
            if (cnum < 1)
                throw new Exception("Library.Canvas.GetColSpace - Invalid column");
            InfoColumn data = null;
            if (cnum > state.column.list.Count)
                data = state.DefInfoColumn(this.PageNumber);
            else
                data = (InfoColumn)state.column.list[cnum - 1];
            return data.space;
        }

        public void SetColSpace(int space)
        {
            SetColSpace(this.ColumnNumber, space);
        }

        public void SetColSpace(int cnum, int space)
        {
            if (cnum < 1)
                throw new Exception("Library.Canvas.SetColSpace - Invalid column");
            if (cnum > state.column.list.Count)
            {
                //Create the data for all columns to this one
                InfoColumn addcol = state.DefInfoColumn(this.PageNumber);
                // Pads with copies of one default, just as SetColWidth does, before setting the
                // gap on the requested column.
                while (cnum > state.column.list.Count)
                    state.column.list.Add(new InfoColumn(addcol));
            }
            InfoColumn data = (InfoColumn)state.column.list[cnum - 1];
            data.space = space;
        }

        /// <summary>
        /// Starts a new column when a block of the given depth would run past the bottom margin.
        /// Example: area height 1000, MarginBottom 50, CursorY 900 and depth 100 give 1000 &gt;
        /// 950, so NewColumn is called.
        /// </summary>
        public void Depth(int depth)
        {
            //Recreate the columns if they don't fit the depth
            Rectangle area = GetColArea();
            if (this.CursorY + depth > area.Height - this.MarginBottom)
                NewColumn();
        }

        /// <summary>
        /// Names the current page with key and publishes its number relative to PageMarkBase under
        /// that key. The padded forms use two underscores per missing digit. Example: page result 7
        /// gives "7", "__7", "____7" and "______7". A result of 123 gets no padding in the "00"
        /// form because Math.Max stops it going negative. The English words for the number are
        /// stored in lower, capitalised and upper case, and custom output starts under the key when
        /// can_custom is set.
        /// </summary>
        public void PageMark(string key)
        {
            //Set the number
            SetPageName(key);

            //Word
            int pageres = this.PageNumber - this.PageMarkBase;
            string test = pageres.ToString();

            Hashtable zeros = new Hashtable();
            zeros["0"] = test;
            zeros["00"] = new string('_', Math.Max(0, 2 - test.Length) * 2) + test;
            zeros["000"] = new string('_', Math.Max(0, 3 - test.Length) * 2) + test;
            zeros["0000"] = new string('_', Math.Max(0, 4 - test.Length) * 2) + test;
            DictSet(key, test, zeros);

            string words = new NumberToText_en().Integer(pageres);
            DictSet(key + "_WordLower", words.ToLower());
            DictSet(key + "_WordCap", words);
            DictSet(key + "_WordUpper", words.ToUpper());
            if (this.can_custom)
                CustomStart(key);
        }

        /// <summary>
        /// Pages outside 1..total throw. Otherwise MakeBitmap renders the page and the new bitmap
        /// is returned.
        /// </summary>
        public Bitmap Draw(int pnum)
        {
            Bitmap back = null;

            //Deny
            if ((pnum < 1) || (pnum > state.page.total))
                throw new Exception("Library.Canvas.Draw - Invalid page");

            //Make a bitmap
            back = MakeBitmap(pnum);

            //Done
            return back;
        }

        public void Print(string name)
        {
            // With no owner given, the active form becomes the owner, and it may be null.
            Form owner = Form.ActiveForm;
            Print(name, owner, null);
        }

        public void Print(string name, Window owner)
        {
            Print(name, owner, null);
        }

        public void Print(string name, Window owner, XmlElement e)
        {
            // A Window owner is turned into a Form through UIThunk.WindowToForm, and printing goes
            // on through the Form overload.
            Form form = UIThunk.WindowToForm(owner);
            Print(name, form, e);
        }

        public void Print(string name, Form owner)
        {
            Print(name, owner, null);
        }

        /// <summary>
        /// Needs a known device and at least one page. When p_win is set, a FormCanvas window and a
        /// FormShadow are shown over the owner or the active form, and e, if given, feeds
        /// LangManager.PullControl for that window. All pages 1..total go to MyPrint, which calls
        /// back PageQuery and PagePrint. The finally block fades and disposes both windows even
        /// when printing throws, and the catch rethrows the error unchanged.
        /// </summary>
        public void Print(string name, Form owner, XmlElement e)
        {
            //Validate
            if (device.name.Length == 0)
                throw new Exception("Library.Canvas.Print - Device unknown");

            //Validate
            if (state.page.total == 0)
                throw new Exception("Library.Canvas.Print - Empty");

            //Window management
            FormCanvas win = null;
            FormShadow shadow = null;
            if (p_win)
            {
                //Find the answer
                Form use = owner;
                if (use == null)
                    use = Form.ActiveForm;
                win = new FormCanvas(name, device.name);
                if (e != null)
                    LangManager.PullControl(e, win);
                shadow = new FormShadow();
                shadow.Start(use);
                win.Start(use);
                shadow.ShadowTo(win);
                shadow.FadeIn(win);
            }

            //Operation
            try
            {
                int from = 1;
                int to = state.page.total;
                MyPrint mp = new MyPrint(name, from, to, device.name, PageQuery, PagePrint);
                mp.Print();
            }
            catch
            {
                throw;
            }
            finally
            {
                if (p_win)
                {
                    shadow.FadeOut(win);
                    shadow.Stop();
                    win.Stop();
                    shadow.Dispose();
                    win.Dispose();
                }
            }
        }

        /// <summary>
        /// Prints one page with the same device and range checks, but without the window and shadow
        /// that Print shows.
        /// </summary>
        public void PrintPage(string name, int pnum)
        {
            //Validate
            if (device.name.Length == 0)
                throw new Exception("Library.Canvas.Print - Device unknown");

            //Validate
            if ((pnum < 1) || (pnum > state.page.total))
                throw new Exception("Library.Canvas.Print - Invalid page");

            //Operation
            int frompage = pnum;
            int topage = pnum;
            MyPrint mp = new MyPrint(name, frompage, topage, device.name, PageQuery, PagePrint);
            mp.Print();
        }

        //Entering or leaving recursion
        public void TransStart()
        {
            // Records the current sizes of the four lists and a copy of state, and pushes the
            // record. Calls can nest, and each TransStop undoes only the latest one.
            MyTrans t = new MyTrans();
            t.num_fonts = fonts.Count;
            t.num_contents = contents.Count;
            t.num_sigcaps = sigcaps.Count;
            t.num_sigdates = sigdates.Count;
            t.state.Copy(state);
            stack.Push(t);
        }

        /// <summary>
        /// Pops the latest record. A commit keeps everything and just drops it. A rollback restores
        /// state and frees and removes every font, content item, signature box and date added
        /// since, working back from the end. Example: 10 contents at start and 13 now means items
        /// 12, 11 and 10 are freed and removed. This relies on the lists only growing at their ends
        /// while a transaction is open.
        /// </summary>
        public void TransStop(bool commit)
        {
            if (stack.Count == 0)
                throw new Exception("Library.Canvas - Stack empty");
            MyTrans t = (MyTrans)stack.Pop();
            if (!commit)
            {
                state.Copy(t.state);
                int test = fonts.Count;
                if (test > t.num_fonts)
                {
                    for (int ix = test; ix > t.num_fonts; ix--)
                    {
                        MyFont f = (MyFont)fonts[ix - 1];
                        f.Free();
                        fonts.RemoveAt(ix - 1);
                    }
                }
                test = contents.Count;
                if (test > t.num_contents)
                {
                    for (int ix = test; ix > t.num_contents; ix--)
                    {
                        MyContent f = (MyContent)contents[ix - 1];
                        f.Free();
                        contents.RemoveAt(ix - 1);
                    }
                }
                test = sigcaps.Count;
                if (test > t.num_sigcaps)
                {
                    for (int ix = test; ix > t.num_sigcaps; ix--)
                    {
                        MySigCap f = (MySigCap)sigcaps[ix - 1];
                        f.Free();
                        sigcaps.RemoveAt(ix - 1);
                    }
                }
                test = sigdates.Count;
                if (test > t.num_sigdates)
                {
                    for (int ix = test; ix > t.num_sigdates; ix--)
                    {
                        MySigDate f = (MySigDate)sigdates[ix - 1];
                        f.Free();
                        sigdates.RemoveAt(ix - 1);
                    }
                }
            }
        }

        //Build a preview result list
        public void ToPreview(CtrlPreview preview)
        {
            // Suspend and Resume bracket the whole loop. Each page bitmap is added in order, and
            // its returned index ties the hotspots to it.
            preview.Suspend();
            for (int pagenum = 1; pagenum <= state.page.total; pagenum++)
            {
                int found = preview.Add(MakeBitmap(pagenum));
                // When SigLock is off, every non-system box on this page gets a clickable hotspot.
                // Its area is computed from the stored page size and it carries the box's tag. All
                // boxes are scanned again for each page.
                if (!SigLock)
                    for (int ix = sigcaps.Count, px = 0; px < ix; px++)
                    {
                        MySigCap t = (MySigCap)sigcaps[px];
                        if ((t.page == pagenum) && (!t.system))
                        {
                            Size pisize = ((InfoPage)state.page.list[pagenum - 1]).size;
                            RectangleF r = t.Area(pisize);
                            CanvasSigTag tag = t.ObjectSigTag();
                            preview.HotSpotAdd(found, r, tag, true);
                        }
                    }
            }
            preview.Resume();
        }

        /// <summary>
        /// Base64 text of the same bytes DataOut returns.
        /// </summary>
        public string TextOut()
        {
            byte[] temp = DataOut();
            string ascii = Convert.ToBase64String(temp);
            return ascii;
        }

        public byte[] DataOut()
        {
            byte[] back;
            // The document goes through a temporary file. It is written by FileOut and read back
            // whole, and the finally block deletes it even if writing or reading fails.
            string draft = Path.GetTempFileName();
            try
            {
                FileOut(draft);
                back = RawFile.Read(draft);
            }
            finally
            {
                File.Delete(draft);
            }
            return back;
        }
    }
}
