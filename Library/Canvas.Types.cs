/*
 * Defines the nested types a Canvas uses to hold paper and page geometry, layout state, fonts and
 * drawable contents. TheState bundles page, margin, column, paragraph, cursor, font, color and
 * word-chain sub-states, each with Reset to defaults and Copy from another instance, so a whole
 * layout state can be snapshotted or restored in one call. ThePage keeps a 1-based list of
 * InfoPage records that grows on demand when a setter names a page past the end. TheState combines
 * that list with margins and columns to compute column rectangles and the cursor's home position.
 * The image, polygon, line, word and signature-capture classes each pack their fields into a
 * fixed-size byte buffer to produce a CRC32 and an MD5 fingerprint, and each offers a Clone;
 * classes holding a Bitmap or Font dispose it in Free, which their finalizers also call.
 */
using System;
using System.Collections;
using System.Drawing;

namespace Library;

public partial class Canvas
{
    // TYPES =================================================================

    public class InfoPaper
    {
        /// <summary>
        /// Paper dimensions in the same units as InfoPage.size, so PageRotate and PageScale can
        /// compare them directly.
        /// </summary>
        public Size   size;
        public Size    ppi;

        public InfoPaper()
        {
            size = Size.Empty;
            ppi =  Size.Empty;
        }

        /// <summary>
        /// Decides whether a page must be turned 90 degrees to fit the paper. Example: a portrait
        /// page of 12240 x 15840 on landscape paper of 15840 x 12240 gives signs -1 and +1, and the
        /// page's long side, 15840, exceeds the paper's short side, 12240, so it returns true.
        /// </summary>
        public bool PageRotate(InfoPage page)
        {
            bool rotate = false;

            int sign1 = Math.Sign(page.size.Width - page.size.Height);
            int sign2 = Math.Sign(    size.Width -     size.Height);

            // A zero sign means a square page or square paper, which never triggers rotation.
            // Equal signs mean the two already share an orientation.
            if (sign1 != 0 && sign2 != 0 && sign1 != sign2)
            {
                int page_long = Math.Max(page.size.Width, page.size.Height);
                int paper_short = Math.Min(    size.Width,     size.Height);

                // Rotation is chosen only when the page's long side would overflow the paper's
                // short side. A landscape page small enough to fit upright on portrait paper stays
                // unrotated.
                if (page_long > paper_short)
                {
                    rotate = true;
                }
            }

            return rotate;
        }

        /// <summary>
        /// Returns a fit factor of at most 1 so the whole page fits on the paper. Example: paper
        /// 12240 x 15840 and an unrotated page 17280 x 11520 give xs of about 0.708 and ys of
        /// 1.375, so the result is about 0.708. Pages sized through ThePage.SetSize are at least
        /// 1440 on each side, so the divisors are non-zero.
        /// </summary>
        public decimal PageScale(InfoPage page, bool rotate)
        {
            int paper_width =     size.Width;
            int paper_height =     size.Height;

            // On a rotated page, the page width runs along the paper height, so the paper
            // dimensions are exchanged before the ratios are taken.
            if (rotate)
            {
                UtilSwap.Swap(ref paper_width, ref paper_height);
            }

            decimal xs = (decimal) paper_width / page.size.Width;
            decimal ys = (decimal) paper_height / page.size.Height;
            // Capping at 1.0 means pages are only ever shrunk to fit, never enlarged.
            decimal ns = 1.0M;

            return Math.Min(ns, Math.Min(xs, ys));
        }
    }

    /// <summary>
    /// One page's record in ThePage.list: render mode, name, size and a format bit mask that
    /// ThePage.Dirty accumulates.
    /// </summary>
    public class InfoPage
    {
        public CanvasRenderMode render;
        public string      name;
        public Size        size;
        /// <summary>
        /// Zero means no format bits have been set yet, and Dirty reports the page as fresh on that
        /// basis.
        /// </summary>
        public int       format;

        public InfoPage()
        {
            render = CanvasRenderMode.RenderByGroup;
            name =   string.Empty;
            size =   Size.Empty;
            format = 0;
        }

        /// <summary>
        /// ThePage uses this constructor when padding or inserting pages, so new pages start with
        /// the list's default render mode, the given size, an empty name and no format bits.
        /// </summary>
        public InfoPage(CanvasRenderMode render, Size  size)
        {
            this.render = render;
            this.name =   string.Empty;
            this.size.Width = size.Width;
            this.size.Height =  size.Height;
            this.format = 0;
        }

        /// <summary>
        /// Copy constructor used by ThePage.Copy, so the copied list holds separate records. The
        /// name string is shared, which is harmless because strings are immutable.
        /// </summary>
        public InfoPage(InfoPage page)
        {
            this.render = page.render;
            this.name = page.name;
            this.size.Width = page.size.Width;
            this.size.Height = page.size.Height;
            this.format = page.format;
        }
    }

    /// <summary>
    /// Width of one column and the gap after it. GetArea steps across the page with these values,
    /// and entries in TheColumn.list override the equal-width default from DefInfoColumn.
    /// </summary>
    public class InfoColumn
    {
        public int width;
        public int space;

        public InfoColumn()
        {
            this.width = 0;
            this.space = 0;
        }

        public InfoColumn(int width, int space)
        {
            this.width = width;
            this.space = space;
        }

        public InfoColumn(InfoColumn column)
        {
            this.width = column.width;
            this.space = column.space;
        }
    }

    /// <summary>
    /// Groups a device name, a paper description and a resolution. The constructor allocates its
    /// own InfoPaper, so paper is not null after construction.
    /// </summary>
    protected class TheDevice
    {
        public String name;
        public InfoPaper  paper;
        public int          ppi;

        public TheDevice()
        {
            name =  String.Empty;
            paper = new InfoPaper();
            ppi =   0;
        }
    }

    /// <summary>
    /// The complete layout state: page list, margins, columns, paragraph indents, cursor, font,
    /// colors and the current word chain. The constructor creates every sub-object once. Reset and
    /// Copy then work on those same instances rather than replacing them.
    /// </summary>
    protected class TheState
    {
        public ThePage   page;
        public TheMargin margin;
        public TheColumn column;
        public ThePara     para;
        public TheCursor cursor;
        public TheFont     font;
        public TheColor   color;
        public TheChain   chain;

        public TheState()
        {
            this.page =   new ThePage();
            this.margin = new TheMargin();
            this.column = new TheColumn();
            this.para =   new ThePara();
            this.cursor = new TheCursor();
            this.font =   new TheFont();
            this.color =  new TheColor();
            this.chain =  new TheChain();
        }

        /// <summary>
        /// Restores every sub-state to its defaults. Lists are cleared in place, not reallocated.
        /// </summary>
        public void Reset()
        {
            page.Reset();
            margin.Reset();
            column.Reset();
            para.Reset();
            cursor.Reset();
            font.Reset();
            color.Reset();
            chain.Reset();
        }

        /// <summary>
        /// Copies field by field into the existing sub-objects, so references already held to this
        /// state's parts stay valid. Page and column records are duplicated, but the chain ends up
        /// sharing the source's MyWord instances.
        /// </summary>
        public void Copy(TheState state)
        {
            page.Copy(state.page);
            margin.Copy(state.margin);
            column.Copy(state.column);
            para.Copy(state.para);
            cursor.Copy(state.cursor);
            font.Copy(state.font);
            color.Copy(state.color);
            chain.Copy(state.chain);
        }

        /// <summary>
        /// Uses the size of page pnum, which GetSize clamps to the last known page, or the default
        /// psize when no pages exist.
        /// </summary>
        public InfoColumn DefInfoColumn(int pnum)
        {
            Size   size = page.GetSize(pnum);
            return DefInfoColumn(size);
        }

        /// <summary>
        /// Splits the width left between the side margins into column.total equal columns separated
        /// by column.space. Example: width 12240, margins of 1440, 2 columns and space 720 give
        /// (12240 - 2880 - 720) / 2 = 4320.
        /// </summary>
        public InfoColumn DefInfoColumn(Size size)
        {
            // Integer division drops any remainder. A column total of zero would divide by zero,
            // and Reset sets it to 1.
            int width = (size.Width - margin.left - margin.right -
                (column.total - 1) * column.space) / column.total;
            int space =  column.space;

            return new InfoColumn(width, space);
        }

        /// <summary>
        /// Returns the rectangle of column cnum (1-based) on page pnum. X is the left margin plus
        /// the widths and gaps of every earlier column. With cnum 0 the loop never runs, giving X
        /// at the left margin and zero width.
        /// </summary>
        public Rectangle GetArea(int pnum, int cnum)
        {
            Rectangle area = Rectangle.Empty;

            Size   size = page.GetSize(pnum);
            InfoColumn cd = DefInfoColumn(size);

            area.Y =     0;
            area.X =     margin.left;

            // Explicit column definitions cover only the first list.Count columns. Later columns
            // fall back to the equal-width default.
            int total =  column.list.Count;

            // Example with no overrides and the 4320 / 720 default: for cnum 2, the first pass
            // moves X from 1440 to 6480, and the second sets Width to 4320.
            for (int i = 0; i < cnum; i++)
            {
                InfoColumn col = cd;

                if (i < total)
                {
                    col = (InfoColumn)column.list[i];
                }

                if (i == cnum - 1)
                {
                    area.Width =  col.width;
                }
                else
                {
                    area.X +=     col.width + col.space;
                }
            }

            // The height is the full page height starting at Y 0, not the space between the top
            // and bottom margins.
            area.Height = size.Height;

            return area;
        }

        /// <summary>
        /// Moves the drawing cursor to the start of the current column, to the top margin, or both,
        /// according to the bits in cursor.home. With home set to 0 the cursor is left unchanged.
        /// </summary>
        public void ResolveHome()
        {
            if ((cursor.home & 1) != 0)  // home by column?
            {
                Rectangle area = GetArea(page.number, column.number);
                // Example: a column area at X 1440, ileft 360 and ifirst 720 put the cursor at X
                // 2520.
                cursor.pdraw.X =      area.X + para.ileft + para.ifirst;
            }

            if ((cursor.home & 2) != 0)  // home by margin?
            {
                cursor.pdraw.Y = margin.top;
            }
        }

        /// <summary>
        /// Tracks the current page number and a 1-based list of per-page records. Every method here
        /// that changes the list keeps total equal to list.Count. psize and render act as defaults
        /// while the list is empty and when padding it.
        /// </summary>
        public class ThePage
        {
            public CanvasRenderMode render;
            public Size           psize;
            public int           number;
            public int            total;
            public ArrayList       list;

            public ThePage()
            {
                list =       new ArrayList();
                Reset();
            }

            public void Reset()
            {
                render =     CanvasRenderMode.RenderByGroup;
                psize =      Size.Empty;
                number =     0;
                total =      0;
                list.Clear();
            }

            /// <summary>
            /// Rebuilds the list with new InfoPage copies, so later edits to one state's pages
            /// don't show in the other.
            /// </summary>
            public void Copy(ThePage page)
            {
                render =     page.render;
                psize.Width =        page.psize.Width;
                psize.Height =          page.psize.Height;
                number =     page.number;
                total =      page.total;

                list.Clear();

                for (int i = 0, I = page.list.Count; i < I; i++)
                {
                    list.Add(new InfoPage((InfoPage)page.list[i]));
                }
            }

            /// <summary>
            /// Pages past total report an empty name rather than growing the list. pnum must be at
            /// least 1.
            /// </summary>
            public String GetName(int pnum)
            {
                String name = string.Empty;

                if (total >= pnum)
                {
                    InfoPage page = (InfoPage)list[pnum - 1];
                    name = page.name;
                }

                return name;
            }

            /// <summary>
            /// Naming a page beyond the end first pads the list up to that page, so total becomes
            /// pnum.
            /// </summary>
            public void SetName(int pnum, String name)
            {
                Size size;

                if (total < pnum)
                {
                    // Every padding page copies the size of the current last page, or psize when
                    // the list is empty, because GetSize clamps pnum to total.
                    size = GetSize(pnum);

                    // Example: with total 2 and pnum 5, pages 3, 4 and 5 are appended, and then
                    // page 5 is renamed.
                    for (int i = total; i < pnum; i++)
                    {
                        list.Add(new InfoPage(render, size));
                    }

                    total = pnum;
                }

                InfoPage page = (InfoPage)list[pnum - 1];
                page.name = name;

                return;
            }

            /// <summary>
            /// With no pages recorded, the default psize is returned for any pnum.
            /// </summary>
            public Size   GetSize(int pnum)
            {
                Size size = Size.Empty;

                if (total == 0)
                {
                    size.Width =     psize.Width;
                    size.Height =    psize.Height;
                }
                else
                {
                    // Requests beyond the end clamp to the last page: with total 3, pnum 7 returns
                    // page 3's size. pnum below 1 fails in the list indexer.
                    InfoPage page = (InfoPage)list[Math.Min(pnum, total) - 1];

                    size.Width =     page.size.Width;
                    size.Height =    page.size.Height;
                }

                return size;
            }

            /// <summary>
            /// Sets one page's size, padding the list the same way SetName does when pnum is past
            /// the end.
            /// </summary>
            public void SetSize(int pnum, Size   size)
            {
                // The bounds are inclusive, 1440 to 34560 units at 1440 per inch as the message
                // states. The check runs before any padding, so a rejected call leaves the list
                // unchanged.
                if (size.Width < 1440 || size.Width > 34560 ||
                    size.Height < 1440 || size.Height > 34560)
                {
                    string mesg = "Library.Canvas - Page size dimensions must be from 1 to 24 inches";

                    throw new Exception(mesg);
                }

                Size temp;

                if (total < pnum)
                {
                    temp = GetSize(pnum);

                    for (int i = total; i < pnum; i++)
                    {
                        list.Add(new InfoPage(render, temp));
                    }

                    total = pnum;
                }

                InfoPage page = (InfoPage)list[pnum - 1];

                page.size.Width =    size.Width;
                page.size.Height =      size.Height;

                return;
            }

            /// <summary>
            /// Returns the format bits of an existing page, or 0 for pages past the end, which
            /// matches a page never marked by Dirty.
            /// </summary>
            public int      GetForm(int pnum)
            {
                int form = 0;

                if (total >= pnum)
                {
                    InfoPage page = (InfoPage)list[pnum - 1];
                    form = page.format;
                }

                return form;
            }

            /// <summary>
            /// Pages past the end report the list-wide default render mode.
            /// </summary>
            public CanvasRenderMode GetRender(int pnum)
            {
                CanvasRenderMode r = render;

                if (total >= pnum)
                {
                    InfoPage page = (InfoPage)list[pnum - 1];
                    r = page.render;
                }

                return r;
            }

            /// <summary>
            /// Padding pages get the default render mode; only page pnum receives r.
            /// </summary>
            public void SetRender(int pnum, CanvasRenderMode r)
            {
                Size   size;

                if (total < pnum)
                {
                    size = GetSize(pnum);

                    for (int i = total; i < pnum; i++)
                    {
                        list.Add(new InfoPage(render, size));
                    }

                    total = pnum;
                }

                InfoPage page = (InfoPage)list[pnum - 1];

                page.render = r;

                return;
            }

            /// <summary>
            /// Merges bits into page pnum's format mask, growing the list if needed. Returns
            /// whether the page had no format bits before this call.
            /// </summary>
            public bool Dirty(int pnum, int bits)
            {
                bool fresh = false;
                Size size;

                if (total < pnum)
                {
                    size = GetSize(pnum);

                    for (int i = total; i < pnum; i++)
                    {
                        list.Add(new InfoPage(render, size));
                    }

                    total = pnum;
                }

                InfoPage page = (InfoPage)list[pnum - 1];

                // fresh is decided before the bits are merged, so only the first call on an
                // unmarked page returns true. A call with bits 0 returns true yet leaves the page
                // unmarked.
                if (page.format == 0)
                {
                    fresh = true;
                }

                page.format |= bits;

                return fresh;
            }

            /// <summary>
            /// Adds a page at the end without changing the current page number.
            /// </summary>
            public void Append(Size size)
            {
                list.Add(new InfoPage(render, size));
                total += 1;

                return;
            }

            /// <summary>
            /// pnum runs from 1 to total + 1. The new page takes that slot and later pages move up
            /// by one.
            /// </summary>
            public void Insert(int pnum, Size size)
            {
                list.Insert(pnum - 1, new InfoPage(render, size));
                total += 1;

                // If the current page was at or after the slot, number moves with it so it still
                // names the same page.
                if (number >= pnum)
                {
                    number += 1;
                }

                return;
            }

            /// <summary>
            /// A positive pnum deletes that one page. A negative pnum keeps only page |pnum| and
            /// discards all others.
            /// </summary>
            public void Delete(int pnum)
            {
                int number = Math.Abs(pnum);

                if (pnum > 0)
                {
                    list.RemoveAt(number - 1);
                    total -= 1;

                    // Pages after the removed one shift down, and the current number follows them.
                    // If the current page itself is removed, number stays and now names the page
                    // that followed it.
                    if (this.number > number)
                    {
                        this.number -= 1;
                    }
                }
                else
                {
                    // Example: with five pages and number 4, Delete(-2) keeps old page 2 as the
                    // only page and sets number to 2, one past total. With number 1 or 2 it would
                    // become 1.
                    InfoPage page = (InfoPage)list[number - 1];
                    list.Clear();
                    list.Add(page);
                    total = 1;

                    if (this.number > number)
                    {
                        this.number = total + 1;
                    }
                    else
                    {
                        this.number = total;
                    }
                }

                return;
            }
        }

        /// <summary>
        /// Margins in the same units as page sizes. Reset gives 1440, one inch, on every side.
        /// </summary>
        public class TheMargin
        {
            public int top;
            public int bottom;
            public int left;
            public int right;

            public TheMargin()
            {
                Reset();
            }

            public void Reset()
            {
                top =    1440;
                bottom = 1440;
                left =   1440;
                right =  1440;
            }

            public void Copy(TheMargin margin)
            {
                top =    margin.top;
                bottom = margin.bottom;
                left =   margin.left;
                right =  margin.right;
            }
        }

        /// <summary>
        /// total is the count of equal columns used by DefInfoColumn, and space is the gap between
        /// them (720 after Reset). list holds optional per-column overrides read by GetArea, and
        /// number is the current 1-based column.
        /// </summary>
        public class TheColumn
        {
            public int    total;
            public int    space;
            public ArrayList list;
            public int   number;

            public TheColumn()
            {
                list =    new ArrayList();
                Reset();
            }

            public void Reset()
            {
                total =   1;
                space =   720;
                list.Clear();
                number =  1;
            }

            /// <summary>
            /// Overrides are copied as new InfoColumn objects, so editing one state's columns
            /// doesn't touch the other.
            /// </summary>
            public void Copy(TheColumn column)
            {
                total =   column.total;
                space =   column.space;

                list.Clear();

                for (int i = 0, I = column.list.Count; i < I; i++)
                {
                    list.Add(new InfoColumn((InfoColumn)column.list[i]));
                }

                number =  column.number;
            }
        }

        /// <summary>
        /// Paragraph indents in layout units plus a justify code and a line-spacing multiplier.
        /// ResolveHome adds ileft and ifirst to the column's X.
        /// </summary>
        public class ThePara
        {
            public int    ileft;
            public int   iright;
            public int   ifirst;
            public int  justify;
            public decimal spacing;

            public ThePara()
            {
                Reset();
            }

            public void Reset()
            {
                ileft =   0;
                iright =  0;
                ifirst =  0;
                justify = 0;
                spacing = 1.0M;
            }

            public void Copy(ThePara para)
            {
                ileft =   para.ileft;
                iright =  para.iright;
                ifirst =  para.ifirst;
                justify = para.justify;
                spacing = para.spacing;
            }
        }

        /// <summary>
        /// pdraw is the drawing position. home is a bit set: bit 1 homes X to the current column
        /// and bit 2 homes Y to the top margin when ResolveHome runs.
        /// </summary>
        public class TheCursor
        {
            public Point  pdraw;
            public int      home;

            public TheCursor()
            {
                Reset();
            }

            public void Reset()
            {
                pdraw =  Point.Empty;
                home =   0;
            }

            public void Copy(TheCursor cursor)
            {
                pdraw.X =     cursor.pdraw.X;
                pdraw.Y =     cursor.pdraw.Y;
                home =   cursor.home;
            }
        }

        /// <summary>
        /// Current font settings, with the same fields as MyFont. Reset restores a 12-size Times
        /// New Roman with no style flags.
        /// </summary>
        public class TheFont
        {
            public string name;
            public int    size;
            public bool   bold;
            public bool   under;
            public bool   italic;
            public bool   super;
            public bool   sub;

            public TheFont()
            {
                Reset();
            }

            public void Reset()
            {
                name =   "Times New Roman";
                size =   12;
                bold =   false;
                under =  false;
                italic = false;
                super =  false;
                sub =    false;
            }

            public void Copy(TheFont font)
            {
                name =   font.name;
                size =   font.size;
                bold =   font.bold;
                under =  font.under;
                italic = font.italic;
                super =  font.super;
                sub =    font.sub;
            }
        }

        /// <summary>
        /// Current text, line and fill colors. Reset gives black text and lines on a white fill,
        /// matching the MyPoly and MyLine defaults.
        /// </summary>
        public class TheColor
        {
            public Color c_text;
            public Color c_line;
            public Color c_fill;

            public TheColor()
            {
                Reset();
            }

            public void Reset()
            {
                c_text = Color.Black;
                c_line = Color.Black;
                c_fill = Color.White;
            }

            public void Copy(TheColor color)
            {
                c_text = color.c_text;
                c_line = color.c_line;
                c_fill = color.c_fill;
            }
        }

        /// <summary>
        /// Holds an ordered run of MyWord objects. length and the indexer read straight from words,
        /// and the indexer casts each entry to MyWord.
        /// </summary>
        public class TheChain
        {
            public ArrayList words;

            public TheChain()
            {
                words = new ArrayList();
                Reset();
            }

            public int    length
            {
                get { return words.Count; }
            }

            public MyWord this[int i]
            {
                get { return (MyWord)words[i]; }
            }

            public void Reset()
            {
                words.Clear();
            }

            /// <summary>
            /// Copies references, not clones, so both chains end up sharing the same MyWord
            /// objects.
            /// </summary>
            public void Copy(TheChain chain)
            {
                words.Clear();

                for (int i = 0, I = chain.words.Count; i < I; i++)
                {
                    words.Add(chain.words[i]);
                }

                return;
            }

            /// <summary>
            /// Returns the largest MyFont.size among the fonts the words use, looking each one up
            /// by the word's fnum in fonts. An empty chain yields 0. Every fnum must be a valid
            /// index into fonts.
            /// </summary>
            public int GetSize(ArrayList fonts)
            {
                int size = 0;

                for (int i = 0, I = words.Count; i < I; i++)
                {
                    MyWord w = (MyWord)words[i];
                    MyFont f = (MyFont)fonts[w.fnum];

                    size = Math.Max(size, f.size);
                }

                return size;
            }
        }
    }

    /// <summary>
    /// Pairs four counters, all starting at zero, with a TheState of its own that starts at its
    /// defaults.
    /// </summary>
    protected class MyTrans
    {
        public int num_fonts;
        public int num_contents;
        public int num_sigcaps;
        public int num_sigdates;
        public TheState state;

        public MyTrans()
        {
            num_fonts =    0;
            num_contents = 0;
            num_sigcaps =  0;
            num_sigdates = 0;
            state = new TheState();
        }
    }

    /// <summary>
    /// A font description plus a cached System.Drawing Font built by Make. Free and the finalizer
    /// dispose that Font.
    /// </summary>
    protected class MyFont
    {
        public string name;
        public string system;
        public int  size;
        public bool bold;
        public bool under;
        public bool italic;
        public bool super;
        public bool sub;

        /// <summary>
        /// scale records the factor the cached font was built for; 0 means none has been built yet.
        /// </summary>
        private decimal    scale;
        private Font        font;

        public MyFont()
        {
            name =       String.Empty;
            system =     String.Empty;
            size =       0;
            bold =       false;
            under =      false;
            italic =     false;
            super =      false;
            sub =        false;

            scale =      0;
            font =       null;
        }

        ~MyFont()
        {
            Free();
        }

        public void Free()
        {
            if (font != null)
            {
                font.Dispose();
                this.font = null;
            }
        }

        /// <summary>
        /// Converts the description to a pixel-sized Font for resolution r. The factor is r * 20 /
        /// 1440, which is r / 72.
        /// </summary>
        public Font Make(int r)
        {
            decimal scale = (decimal)r * 20.0M / 1440;

            // Whenever r gives the same factor as the previous build, the cached Font is returned
            // as is, without re-reading the fields.
            if (this.scale != scale)
            {
                this.scale = scale;

                // Convert flags into FontStyle

                FontStyle style = FontStyle.Regular;

                if (bold)
                {
                    style |= FontStyle.Bold;
                }

                if (under)
                {
                    style |= FontStyle.Underline;
                }

                if (italic)
                {
                    style |= FontStyle.Italic;
                }

                if (super || sub)
                {
                    // Superscript and subscript text is drawn at 60% of the size. Only the local
                    // factor shrinks, so the cache key stored in this.scale stays the unreduced
                    // value.
                    scale *= 0.6M;
                }

                // Create a new font with a scaled size

                if (font != null)
                {
                    // The previous Font is disposed before it is replaced, so a Font returned by
                    // an earlier call must not be used once the factor changes.
                    font.Dispose();
                }

                // Example: size 12 at r 96 gives 12 × 1.333… = 16 pixels, or 9.6 when super or sub
                // is set.
                float fontSize = (float) (scale * size);

                font = new Font(name, fontSize, style, GraphicsUnit.Pixel, 0);
            }

            return font;
        }

        /// <summary>
        /// Copies the description only. The clone has no cached Font and builds its own on its
        /// first Make.
        /// </summary>
        public MyFont Clone()
        {
            var font = new MyFont();
            font.name =   name;
            font.size =   size;
            font.bold =   bold;
            font.under =  under;
            font.italic = italic;
            font.super =  super;
            font.sub =    sub;

            return font;
        }
    }

    /// <summary>
    /// Base for drawable contents. type is a fixed code passed by each subclass (1 image, 2
    /// polygon, 3 line, 4 word), and page starts at 0. The finalizer calls the virtual Free so
    /// subclasses can release resources.
    /// </summary>
    protected abstract class MyContent
    {
        public int type;
        public int page;

        public MyContent(int type)
        {
            this.type = type;
            this.page = 0;
        }

        ~MyContent()
        {
            Free();
        }

        // Free methods

        public virtual void Free()
        {
        }

        // CRC32, hash, clone

        public abstract long MyCRC { get; }
        /// <summary>
        /// Each subclass hashes a fixed field layout whose first 4 bytes are the page number,
        /// written by WriteTo.
        /// </summary>
        public abstract byte[] MyMD5Hash { get; }

        // Write objects

        protected void WriteTo(byte[] data, ref int dpos)
        {
            // Writes 4 bytes and advances dpos, so each subclass counts 4 for the page at the
            // start of its buffer.
            ByteStream.PutInt32(data, ref dpos, this.page);
        }

        // Clone objects

        protected void CopyTo(MyContent that)
        {
            // Only page is copied; type comes from the subclass constructor.
            that.page = this.page;
        }
    }

    /// <summary>
    /// An image placed at pdraw with size sdraw. The object owns the Bitmap in bdraw, while refer,
    /// crc and cache are kept alongside it and copied by Clone.
    /// </summary>
    protected class MyImage : MyContent
    {
        public Point  pdraw;
        public Size  sdraw;
        public int    refer;
        public long     crc;
        public bool   cache;

        private Bitmap bdraw;

        public MyImage() : base(1)
        {
            this.pdraw =  Point.Empty;
            this.sdraw =   Size.Empty;
            this.refer =   -1;
            this.crc =     0;
            this.cache =   false;

            this.bdraw =   null;
        }

        /// <summary>
        /// Setting this disposes the Bitmap already held, so the object takes ownership of the new
        /// one and the old one must not be used afterwards.
        /// </summary>
        public Bitmap bshow
        {
            get { return bdraw;  }
            set {
                    if (this.bdraw != null)
                    {
                        this.bdraw.Dispose();
                        this.bdraw = null;
                    }

                    this.bdraw = value;
                }
        }

        // CRC32, hash, clone

        public override long MyCRC
        {
            get
            {
                // 32 bytes: 4 for page, 20 for position, size and refer, and 8 for the bitmap's
                // CRC, which stays 0 when there is no bitmap.
                int count = 32;
                byte[] data = new byte[count];
                int  dpos = 0;

                WriteTo(data, ref dpos);
                ByteStream.PutInt32(data, ref dpos, this.pdraw.X);
                ByteStream.PutInt32(data, ref dpos, this.pdraw.Y);
                ByteStream.PutInt32(data, ref dpos, this.sdraw.Width);
                ByteStream.PutInt32(data, ref dpos, this.sdraw.Height);
                ByteStream.PutInt32(data, ref dpos, this.refer);

                long temp = 0;

                if (this.bdraw != null)
                {
                    temp = Imaging.CRC32(this.bdraw);
                }

                ByteStream.PutInt64(data, ref dpos, temp);

                var crc = new CRC32();

                crc.Start();
                crc.DoData(data, count);
                crc.Stop();

                return crc.CRC;
            }
        }

        public override byte[] MyMD5Hash
        {
            get
            {
                // 40 bytes: the same 24-byte header followed by a 16-byte bitmap digest, left as
                // zeros when there is no bitmap.
                int count = 40;
                byte[] data = new byte[count];
                int  dpos = 0;

                WriteTo(data, ref dpos);
                ByteStream.PutInt32(data, ref dpos, this.pdraw.X);
                ByteStream.PutInt32(data, ref dpos, this.pdraw.Y);
                ByteStream.PutInt32(data, ref dpos, this.sdraw.Width);
                ByteStream.PutInt32(data, ref dpos, this.sdraw.Height);
                ByteStream.PutInt32(data, ref dpos, this.refer);

                byte[] temp = new byte[16];

                if (this.bdraw != null)
                {
                    temp = Imaging.MD5Hash(this.bdraw);
                }

                ByteStream.PutFile(data, ref dpos, 16, temp);

                var hash = new System.Security.Cryptography.MD5CryptoServiceProvider();

                return hash.ComputeHash(data);
            }
        }

        // Free methods

        public override void Free()
        {
            if (this.bdraw != null)
            {
                this.bdraw.Dispose();
                this.bdraw = null;
            }
        }

        // Clone objects

        public MyImage Clone()
        {
            // The bitmap is duplicated only when refer is -1; any other refer value yields a clone
            // without a bitmap. crc and cache are copied as they are.
            var content = new MyImage();

            CopyTo(content);

            content.pdraw.X =  this.pdraw.X;
            content.pdraw.Y =  this.pdraw.Y;
            content.sdraw.Width = this.sdraw.Width;
            content.sdraw.Height =   this.sdraw.Height;
            content.refer =   this.refer;
            content.crc =     this.crc;
            content.cache =   this.cache;

            if (content.refer == -1 && this.bdraw != null)
            {
                content.bdraw = new Bitmap(this.bdraw);
            }

            return content;
        }

        // Cache methods

        public bool CacheValid
        {
            // True only when cache is set and crc is non-zero; a zero crc never counts as valid.
            get { bool valid = this.cache;

                if (valid && this.crc == 0) 
                    valid = false; return valid;
                }
        }

        /// <summary>
        /// Builds the name from crc in uppercase hex, padded with zeros to at least 8 digits.
        /// Example: crc 0x1A2B and type "thumb" give CanvasImage_00001A2B_thumb.Cache.
        /// </summary>
        public String CacheFile(String type)
        {
            return "CanvasImage_" + crc.ToString("X").PadLeft(8, '0') + "_" +
                type + ".Cache";
        }
    }

    /// <summary>
    /// A polygon through points, with line width wide. The d_line and d_fill flags sit beside the
    /// outline and fill colors.
    /// </summary>
    protected class MyPoly : MyContent
    {
        public Point[] points;
        public int     wide;
        public bool   d_line;
        public bool   d_fill;
        public Color  c_line;
        public Color  c_fill;

        public MyPoly() : base(2)
        {
            this.points =  new Point[0];
            this.wide =    0;
            this.d_line =  false;
            this.d_fill =  false;
            this.c_line =  Color.Black;
            this.c_fill =  Color.White;
        }

        // CRC32, hash, clone

        public override long MyCRC
        {
            get
            {
                // 18 bytes plus 8 per point: page, the points, wide, two one-byte flags and two
                // ARGB colors. Example: a triangle needs 4 + 24 + 4 + 1 + 1 + 4 + 4 = 42 bytes.
                int count = 4 + 8 * this.points.Length + 4 + 1 + 1 + 4 + 4;
                byte[] data = new byte[count];
                int  dpos = 0;

                WriteTo(data, ref dpos);

                foreach (Point p in this.points)
                {
                    ByteStream.PutInt32(data, ref dpos, p.X);
                    ByteStream.PutInt32(data, ref dpos, p.Y);
                }

                ByteStream.PutInt32(data, ref dpos, this.wide);
                ByteStream.PutBoolean(data, ref dpos, this.d_line);
                ByteStream.PutBoolean(data, ref dpos, this.d_fill);
                ByteStream.PutInt32(data, ref dpos, this.c_line.ToArgb());
                ByteStream.PutInt32(data, ref dpos, this.c_fill.ToArgb());

                var crc = new CRC32();

                crc.Start();
                crc.DoData(data, count);
                crc.Stop();

                return crc.CRC;
            }
        }

        public override byte[] MyMD5Hash
        {
            get
            {
                // The same buffer layout as MyCRC, digested with MD5 into 16 bytes.
                int count = 4 + 8 * this.points.Length + 4 + 1 + 1 + 4 + 4;
                byte[] data = new byte[count];
                int  dpos = 0;

                WriteTo(data, ref dpos);

                foreach (Point p in this.points)
                {
                    ByteStream.PutInt32(data, ref dpos, p.X);
                    ByteStream.PutInt32(data, ref dpos, p.Y);
                }

                ByteStream.PutInt32(data, ref dpos, this.wide);
                ByteStream.PutBoolean(data, ref dpos, this.d_line);
                ByteStream.PutBoolean(data, ref dpos, this.d_fill);
                ByteStream.PutInt32(data, ref dpos, this.c_line.ToArgb());
                ByteStream.PutInt32(data, ref dpos, this.c_fill.ToArgb());

                var hash = new System.Security.Cryptography.MD5CryptoServiceProvider();

                return hash.ComputeHash(data);
            }
        }

        // Clone objects

        public MyPoly Clone()
        {
            var content = new MyPoly();

            CopyTo(content);

            int length = this.points.Length;

            // An empty source leaves the clone with the zero-length array from its own
            // constructor, so a clone's points is never shared with the source.
            if (length > 0)
            {
                content.points =  new Point[length];

                for (int i = 0; i < length; i++)
                {
                    content.points[i].X = this.points[i].X;
                    content.points[i].Y = this.points[i].Y;
                }
            }

            content.wide =    this.wide;
            content.d_line =  this.d_line;
            content.d_fill =  this.d_fill;
            content.c_line =  this.c_line;
            content.c_fill =  this.c_fill;

            return content;
        }
    }

    /// <summary>
    /// A straight segment from a to b with width wide and color c_line.
    /// </summary>
    protected class MyLine : MyContent
    {
        public Point  a;
        public Point  b;
        public int   wide;
        public Color c_line;

        public MyLine() : base(3)
        {
            this.a =      Point.Empty;
            this.b =      Point.Empty;
            this.wide =   0;
            this.c_line = Color.Black;
        }

        // CRC32, hash, clone

        public override long MyCRC
        {
            get
            {
                // 28 bytes: page, the two endpoints, wide and the ARGB color.
                int count = 28;
                byte[] data = new byte[count];
                int  dpos = 0;

                WriteTo(data, ref dpos);
                ByteStream.PutInt32(data, ref dpos, this.a.X);
                ByteStream.PutInt32(data, ref dpos, this.a.Y);
                ByteStream.PutInt32(data, ref dpos, this.b.X);
                ByteStream.PutInt32(data, ref dpos, this.b.Y);
                ByteStream.PutInt32(data, ref dpos, this.wide);
                ByteStream.PutInt32(data, ref dpos, this.c_line.ToArgb());

                var crc = new CRC32();

                crc.Start();
                crc.DoData(data, count);
                crc.Stop();

                return crc.CRC;
            }
        }

        public override byte[] MyMD5Hash
        {
            get
            {
                int count = 28;
                byte[] data = new byte[count];
                int  dpos = 0;

                WriteTo(data, ref dpos);
                ByteStream.PutInt32(data, ref dpos, this.a.X);
                ByteStream.PutInt32(data, ref dpos, this.a.Y);
                ByteStream.PutInt32(data, ref dpos, this.b.X);
                ByteStream.PutInt32(data, ref dpos, this.b.Y);
                ByteStream.PutInt32(data, ref dpos, this.wide);
                ByteStream.PutInt32(data, ref dpos, this.c_line.ToArgb());

                var hash = new System.Security.Cryptography.MD5CryptoServiceProvider();

                return hash.ComputeHash(data);
            }
        }

        // Clone objects

        public MyLine Clone()
        {
            var content = new MyLine();

            CopyTo(content);
            content.a.X = this.a.X;
            content.a.Y = this.a.Y;
            content.b.X = this.b.X;
            content.b.Y = this.b.Y;
            content.wide =   this.wide;
            content.c_line = this.c_line;

            return content;
        }
    }

    /// <summary>
    /// Text drawn at pdraw with size sdraw. fnum indexes a font list, as TheChain.GetSize reads it,
    /// and c_text is its color.
    /// </summary>
    protected class MyWord : MyContent
    {
        public Point pdraw;
        public Size sdraw;
        public string text;
        public int   fnum;
        public Color c_text;

        public MyWord() : base(4)
        {
            this.pdraw =  Point.Empty;
            this.sdraw =  Size.Empty;
            this.text =   string.Empty;
            this.fnum =   0;
            this.c_text = Color.Black;
        }

        // CRC32, hash, clone

        public override long MyCRC
        {
            get
            {
                // 36 bytes: page, position, size, an 8-byte CRC of the text, fnum and the color.
                int count = 36;
                byte[] data = new byte[count];
                int  dpos = 0;

                WriteTo(data, ref dpos);
                ByteStream.PutInt32(data, ref dpos, this.pdraw.X);
                ByteStream.PutInt32(data, ref dpos, this.pdraw.Y);
                ByteStream.PutInt32(data, ref dpos, this.sdraw.Width);
                ByteStream.PutInt32(data, ref dpos, this.sdraw.Height);
                ByteStream.PutInt64(data, ref dpos, TextUtility.CRC32(this.text));
                ByteStream.PutInt32(data, ref dpos, this.fnum);
                ByteStream.PutInt32(data, ref dpos, this.c_text.ToArgb());

                var crc = new CRC32();

                crc.Start();
                crc.DoData(data, count);
                crc.Stop();

                return crc.CRC;
            }
        }

        public override byte[] MyMD5Hash
        {
            get
            {
                // 44 bytes: here the text enters as its 16-byte MD5 digest instead of an 8-byte
                // CRC.
                int count = 44;
                byte[] data = new byte[count];
                int  dpos = 0;

                WriteTo(data, ref dpos);
                ByteStream.PutInt32(data, ref dpos, this.pdraw.X);
                ByteStream.PutInt32(data, ref dpos, this.pdraw.Y);
                ByteStream.PutInt32(data, ref dpos, this.sdraw.Width);
                ByteStream.PutInt32(data, ref dpos, this.sdraw.Height);
                ByteStream.PutFile(data, ref dpos, 16, TextUtility.MD5Hash(this.text));
                ByteStream.PutInt32(data, ref dpos, this.fnum);
                ByteStream.PutInt32(data, ref dpos, this.c_text.ToArgb());

                var hash = new System.Security.Cryptography.MD5CryptoServiceProvider();

                return hash.ComputeHash(data);
            }
        }

        // Clone objects

        public MyWord Clone()
        {
            var content = new MyWord();

            CopyTo(content);

            content.pdraw.X =  this.pdraw.X;
            content.pdraw.Y =  this.pdraw.Y;
            content.sdraw.Width = this.sdraw.Width;
            content.sdraw.Height =   this.sdraw.Height;
            // String.Copy makes a separate string instance with the same value.
            content.text =    String.Copy(this.text);
            content.fnum =    this.fnum;
            content.c_text =  this.c_text;

            return content;
        }
    }

    protected partial class MySigCap
    {
        /// <summary>
        /// Unlike the MyContent types, this class holds its own page number and writes it directly
        /// as the first field of each fingerprint buffer.
        /// </summary>
        public int      page;
        public Point  pdraw;
        public Size   sdraw;
        public string   name;
        public bool system;
        public bool certify;
        public Color  c_ink;

        /// <summary>
        /// signed and the bitmap both feed the fingerprints, so either one changing changes MyCRC
        /// and MyMD5Hash.
        /// </summary>
        public bool   signed;
        private Bitmap bdraw;

        public MySigCap()
        {
            this.page =   0;
            this.pdraw =  Point.Empty;
            this.sdraw =  Size.Empty;
            this.name =   string.Empty;
            this.system = false;
            this.certify = false;
            this.c_ink =  Color.Empty;

            this.signed = false;
            this.bdraw =  null;
        }

        ~MySigCap()
        {
            Free();
        }

        /// <summary>
        /// Setting this disposes the Bitmap already held, so this object owns whatever is assigned.
        /// </summary>
        public Bitmap bshow
        {
            get { return bdraw;  }
            set {
                    if (this.bdraw != null)
                    {
                        this.bdraw.Dispose();
                        this.bdraw = null;
                    }

                    this.bdraw = value;
                }
        }

        // CRC32, hash, clone

        public long MyCRC
        {
            get
            {
                // 43 bytes: 20 for page, position and size; 8 for the name's CRC; 1 each for
                // system and certify; 4 for the ink color; 1 for signed; and 8 for the bitmap's
                // CRC, which is 0 without a bitmap.
                int count = 4+4+4+4+4+8 +1+1+4+1+8;
                byte[] data = new byte[count];
                int  dpos = 0;

                ByteStream.PutInt32(data, ref dpos, this.page);
                ByteStream.PutInt32(data, ref dpos, this.pdraw.X);
                ByteStream.PutInt32(data, ref dpos, this.pdraw.Y);
                ByteStream.PutInt32(data, ref dpos, this.sdraw.Width);
                ByteStream.PutInt32(data, ref dpos, this.sdraw.Height);
                ByteStream.PutInt64(data, ref dpos, TextUtility.CRC32(this.name));
                ByteStream.PutBoolean(data, ref dpos, this.system);
                ByteStream.PutBoolean(data, ref dpos, this.certify);
                ByteStream.PutInt32(data, ref dpos, this.c_ink.ToArgb());
                ByteStream.PutBoolean(data, ref dpos, this.signed);

                long temp = 0;

                if (this.bdraw != null)
                {
                    temp = Imaging.CRC32(this.bdraw);
                }

                ByteStream.PutInt64(data, ref dpos, temp);

                var crc = new CRC32();

                crc.Start();
                crc.DoData(data, count);
                crc.Stop();

                return crc.CRC;
            }
        }

        public byte[] MyMD5Hash
        {
            get
            {
                // 59 bytes: the two 8-byte CRCs are replaced by 16-byte MD5 digests, and a missing
                // bitmap leaves 16 zero bytes.
                int count = 4+4+4+4+4+16 +1+1+4+1+16;
                byte[] data = new byte[count];
                int  dpos = 0;

                ByteStream.PutInt32(data, ref dpos, this.page);
                ByteStream.PutInt32(data, ref dpos, this.pdraw.X);
                ByteStream.PutInt32(data, ref dpos, this.pdraw.Y);
                ByteStream.PutInt32(data, ref dpos, this.sdraw.Width);
                ByteStream.PutInt32(data, ref dpos, this.sdraw.Height);
                ByteStream.PutFile(data, ref dpos, 16, TextUtility.MD5Hash(this.name));
                ByteStream.PutBoolean(data, ref dpos, this.system);
                ByteStream.PutBoolean(data, ref dpos, this.certify);
                ByteStream.PutInt32(data, ref dpos, this.c_ink.ToArgb());
                ByteStream.PutBoolean(data, ref dpos, this.signed);

                byte[] temp = new byte[16];

                if (this.bdraw != null)
                {
                    temp = Imaging.MD5Hash(this.bdraw);
                }

                ByteStream.PutFile(data, ref dpos, 16, temp);

                var hash = new System.Security.Cryptography.MD5CryptoServiceProvider();

                return hash.ComputeHash(data);
            }
        }

        // Free methods

        public void Free()
        {
            if (this.bdraw != null)
            {
                this.bdraw.Dispose();
                this.bdraw = null;
            }
        }

        // Clone objects

        public MySigCap Clone()
        {
            // Unlike MyImage.Clone, the bitmap is duplicated whenever one is present, giving the
            // clone its own copy to dispose.
            var seal = new MySigCap();

            seal.page =   this.page;
            seal.pdraw.X =   this.pdraw.X;
            seal.pdraw.Y =   this.pdraw.Y;
            seal.sdraw.Width =  this.sdraw.Width;
            seal.sdraw.Height =    this.sdraw.Height;
            seal.name =   String.Copy(this.name);
            seal.system = this.system;
            seal.certify =this.certify;
            seal.c_ink =  this.c_ink;

            seal.signed = this.signed;

            if (this.bdraw != null)
            {
                seal.bdraw = new Bitmap(this.bdraw);
            }

            return seal;
        }

        // Export

        public CanvasSigCap ObjectSigCap()
        {
            // The returned object refers to the same Bitmap instance, not a copy, so a later Free
            // or bshow assignment here disposes what it holds.
            var cap = new CanvasSigCap();
            cap.signed =  this.signed;
            cap.bitmap =  this.bdraw;

            return cap;
        }

        public CanvasSigTag ObjectSigTag()
        {
            // Exports placement, name, flags and ink color only; neither the bitmap nor the signed
            // flag is included.
            var tag = new CanvasSigTag();
            tag.page =    this.page;
            tag.pos =     this.pdraw;
            tag.size =    this.sdraw;
            tag.name =    this.name;
            tag.system =  this.system;
            tag.certify = this.certify;
            tag.color =   this.c_ink;

            return tag;
        }
    }
}
