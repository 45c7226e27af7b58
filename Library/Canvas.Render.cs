using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Collections;                                   // ArrayList

namespace Library
{
    public partial class Canvas
    {
        //==========================================================
        // Write Cstr
        //==========================================================
        private int WriteString(FileStream f, string t)
        {
            int count = t.Length;
            if (count > 0)
            {
                byte[] byte_string = new byte[count];
                for (int i = 0; i < count; i++) byte_string[i] = (byte)t[i];
                f.Write(byte_string, 0, count);
            }
            return count;
        }

        //==========================================================
        private void CustomStart(string key)
        {
            CustomStop();
            this.custom_key = key;
            CustomList items = new CustomList(r_path, custom_key);
            for (int index = 0; index < items.Count; index++)
            {
                CustomItem item = items[index];
                if (item.data.GetInt32("Z") < 0)
                {
                    string filename = item.data.GetString("Image").Trim();
                    Bitmap bm = null;
                    try
                    {
                        bm = new Bitmap(items.Resolve(filename));
                    }
                    catch
                    {
                    }
                    if (bm != null)
                    {
                        int width = (int)((decimal)1440 * item.data.GetDecimal("Width"));
                        int height = (int)((decimal)1440 * item.data.GetDecimal("Height"));
                        int x = (int)((decimal)1440 * item.data.GetDecimal("X"));
                        int y = (int)((decimal)1440 * item.data.GetDecimal("Y"));
                        if (x == 0) x++;
                        if (y == 0) y++;
                        bm = items.Scale(bm, width, height);
                        PutImage(x, y, width, height, bm, true);
                    }
                }
            }
        }
        //==========================================================
        private void CustomStop()
        {
            if (this.custom_key.Length > 0)
            {
                CustomList items = new CustomList(r_path, custom_key);
                for (int index = 0; index < items.Count; index++)
                {
                    CustomItem item = items[index];
                    if (item.data.GetInt32("Z") >= 0)
                    {
                        string filename = item.data.GetString("Image").Trim();
                        Bitmap bm = null;
                        try
                        {
                            bm = new Bitmap(items.Resolve(filename));
                        }
                        catch
                        {
                        }
                        if (bm != null)
                        {
                            int width = (int)((decimal)1440 * item.data.GetDecimal("Width"));
                            int height = (int)((decimal)1440 * item.data.GetDecimal("Height"));
                            int x = (int)((decimal)1440 * item.data.GetDecimal("X"));
                            int y = (int)((decimal)1440 * item.data.GetDecimal("Y"));
                            if (x == 0) x++;
                            if (y == 0) y++;
                            bm = items.Scale(bm, width, height);
                            PutImage(x, y, width, height, bm, true);
                        }
                    }
                }
                this.custom_key = string.Empty;
            }
        }

        //==========================================================
        private Rectangle GetImageArea(Bitmap b, Rectangle r)
        {
            int sx = 0, sy = 0, sw = 0, sh = 0;
            float smod = (float)b.Width / (float)b.Height;
            float dmod = (float)r.Width / (float)r.Height;
            if (dmod > smod)
            {
                int sswid = (int)((float)r.Height * smod);
                sx = r.X + (r.Width - sswid) / 2;
                sy = r.Y;
                sw = sswid;
                sh = r.Height;
            }
            else
            {
                int sshei = (int)((float)r.Width / smod);
                sx = r.X;
                sy = r.Y + (r.Height - sshei) / 2;
                sw = r.Width;
                sh = sshei;
            }
            return new Rectangle(sx, sy, sw, sh);
        }
        //==========================================================
        private void ImageDraw(Graphics g, Bitmap b, Rectangle r)
        {
            Rectangle s = GetImageArea(b, r);
            g.DrawImage(b, s.X, s.Y, s.Width, s.Height);
        }
        //==========================================================
        private void ImageSave(Bitmap b, string fname)
        {
            string fmt = this.i_type;
            if ((string.Compare(fmt, "GIF") == 0) || (string.Compare(fmt, "JPEG") == 0))
            {
                bool moni = Imaging.IsMonochrome(b);
                if (moni) fmt = "PNG";
            }
            switch (fmt)
            {
                case "BMP":
                    b.Save(fname, System.Drawing.Imaging.ImageFormat.Bmp);
                    break;
                case "TIFF":
                    b.Save(fname, System.Drawing.Imaging.ImageFormat.Tiff);
                    break;
                case "PNG":
                    b.Save(fname, System.Drawing.Imaging.ImageFormat.Png);
                    break;
                case "GIF":
                    b.Save(fname, System.Drawing.Imaging.ImageFormat.Gif);
                    break;
                case "JPEG":
                    b.Save(fname, System.Drawing.Imaging.ImageFormat.Jpeg);
                    break;
            }
        }
        //==========================================================
        // Custom Draw
        //==========================================================
        private void PageQuery(int pnum, PageSettings s)
        {
            InfoPage page = (InfoPage)state.page.list[pnum - 1];
            s.Landscape = device.paper.PageRotate(page);
        }
        private bool PagePrint(int pnum, PageSettings s, Graphics g)
        {
            InfoPage page = (InfoPage)state.page.list[pnum - 1];
            bool landscape = s.Landscape;
            decimal scale = device.paper.PageScale(page, landscape);
            int page_hppi = (int)((decimal)device.paper.ppi.Width * scale);
            int page_vppi = (int)((decimal)device.paper.ppi.Height * scale);
            if (landscape) UtilSwap.Swap(ref page_hppi, ref page_vppi);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
#if ! __MonoCS__
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            g.PageUnit = GraphicsUnit.Point;
#endif
            int cliph_page_width = page.size.Width * page_hppi / 1440;
            int cliph_page_height = page.size.Height * page_vppi / 1440;
            int paper_hppi = device.paper.size.Width * device.paper.ppi.Width / 1440;
            int paper_vppi = device.paper.size.Height * device.paper.ppi.Height / 1440;
            if (landscape) UtilSwap.Swap(ref paper_hppi, ref paper_vppi);
            // The printable area: the paper less its hard margins (Mono gives no VisibleClipBounds).
            int w = paper_hppi - (int)(2 * s.HardMarginX * device.paper.ppi.Width / 100);
            int h = paper_vppi - (int)(2 * s.HardMarginY * device.paper.ppi.Height / 100);
            int x = 0, y = 0;
            switch (this.print_pos)
            {
                case CanvasPrintPos.UpperLeft:
                    x = (w - paper_hppi) / 2;
                    y = (h - paper_vppi) / 2;
                    break;
                case CanvasPrintPos.UpperCenter:
                    x = (paper_hppi - cliph_page_width) / 2;
                    y = 0;
                    break;
                case CanvasPrintPos.UpperRight:
                    x = paper_hppi - cliph_page_width;
                    y = 0;
                    break;
                case CanvasPrintPos.CenterLeft:
                    x = 0;
                    y = (paper_vppi - cliph_page_height) / 2;
                    break;
                case CanvasPrintPos.CenterCenter:
                    x = (paper_hppi - cliph_page_width) / 2;
                    y = (paper_vppi - cliph_page_height) / 2;
                    break;
                case CanvasPrintPos.CenterRight:
                    x = paper_hppi - cliph_page_width;
                    y = (paper_vppi - cliph_page_height) / 2;
                    break;
                case CanvasPrintPos.LowerLeft:
                    x = 0;
                    y = paper_vppi - cliph_page_height;
                    break;
                case CanvasPrintPos.LowerCenter:
                    x = (paper_hppi - cliph_page_width) / 2;
                    y = paper_vppi - cliph_page_height;
                    break;
                case CanvasPrintPos.LowerRight:
                    x = paper_hppi - cliph_page_width;
                    y = paper_vppi - cliph_page_height;
                    break;
            }
            g.ResetTransform();
            // Pixels of the paper's resolution drawn as points: Mono draws text in points whatever the page unit.
            g.ScaleTransform(72f / device.paper.ppi.Width, 72f / device.paper.ppi.Height);
            g.TranslateTransform((float)x, (float)y);
            if (PagePre != null) PagePre(pnum, g, page_hppi, page_vppi, this);
            int rende = 0;
            if (page.render == CanvasRenderMode.RenderByPage) rende = 4;
            for (int cycle = Math.Sign(rende); cycle <= rende; cycle++)
            {
                int icount = contents.Count;
                for (int icycle = 0; icycle < icount; icycle++)
                {
                    MyContent content = (MyContent)contents[icycle];
                    if (content.page == pnum)
                    {
                        if ((cycle == 0) || (cycle == content.type))
                        {
                            if (content is MyImage)
                            {
                                MyImage c = (MyImage)content;
                                Bitmap b = c.bshow;
                                int refer = c.refer;
                                if (refer != -1) b = ((MyImage)contents[refer]).bshow;
                                if (b != null)
                                {
                                    Rectangle rect = new Rectangle(c.pdraw.X * page_hppi / 1440,
                                                                   c.pdraw.Y * page_vppi / 1440,
                                                                   c.sdraw.Width * page_hppi / 1440,
                                                                   c.sdraw.Height * page_vppi / 1440);
                                    if ((rect.Width > 0) && (rect.Height > 0)) ImageDraw(g, b, rect);
                                }
                            }
                            if (content is MyPoly)
                            {
                                MyPoly c = (MyPoly)content;
                                int count = c.points.Length;
                                Point[] p = new Point[count];
                                int index;
                                for (index = 0; index < count; index++)
                                {
                                    p[index].X = c.points[index].X * page_hppi / 1440;
                                    p[index].Y = c.points[index].Y * page_vppi / 1440;
                                }
                                int wide = c.wide * page_vppi / 1440; if (wide < 1) wide = 1;
                                if (c.d_fill)
                                {
                                    Brush b = new SolidBrush(c.c_fill);
                                    g.FillPolygon(b, p);
                                    b.Dispose();
                                }
                                if (c.d_line)
                                {
                                    Pen pn = new Pen(c.c_line, (float)wide);
                                    g.DrawPolygon(pn, p);
                                    pn.Dispose();
                                }
                            }
                            if (content is MyLine)
                            {
                                MyLine c = (MyLine)content;
                                int ax = c.a.X * page_hppi / 1440;
                                int ay = c.a.Y * page_vppi / 1440;
                                int bx = c.b.X * page_hppi / 1440;
                                int by = c.b.Y * page_vppi / 1440;
                                int wide = c.wide * page_vppi / 1440; if (wide < 1) wide = 1;
                                Pen p = new Pen(c.c_line, (float)wide);
                                g.DrawLine(p, ax, ay, bx, by);
                                p.Dispose();
                            }
                            if (content is MyWord)
                            {
                                MyWord c = (MyWord)content;
                                MyFont f = (MyFont)fonts[c.fnum];
                                int textx = c.pdraw.X * page_hppi / 1440;
                                int texty = c.pdraw.Y * page_vppi / 1440;
                                Brush b = new SolidBrush(c.c_text);
                                g.DrawString(c.text, f.Make(page_vppi), b, textx, texty, StringFormat.GenericTypographic);
                                b.Dispose();
                            }
                        }
                    }
                }
            }
            int tcount = sigcaps.Count;
            for (int tindex = 0; tindex < tcount; tindex++)
            {
                MySigCap c = (MySigCap)sigcaps[tindex];
                if (c.page == pnum)
                {
                    Bitmap b = c.bshow;
                    if (b != null)
                    {
                        Bitmap n = new Bitmap(b);
                        n.MakeTransparent(Color.White);
                        Rectangle r = new Rectangle(c.pdraw.X * page_hppi / 1440,
                                                    c.pdraw.Y * page_vppi / 1440,
                                                    c.sdraw.Width * page_hppi / 1440,
                                                    c.sdraw.Height * page_vppi / 1440);
                        if ((r.Width > 0) && (r.Height > 0)) g.DrawImage(n, r);
                        n.Dispose();
                    }
                }
            }
            int dcount = sigdates.Count;
            for (int dindex = 0; dindex < dcount; dindex++)
            {
                MySigDate c = (MySigDate)sigdates[dindex];
                if ((c.page == pnum) && (c.text.Length > 0))
                {
                    MyFont f = (MyFont)fonts[c.fnum];
                    int textx = c.pdraw.X * page_hppi / 1440;
                    int texty = c.pdraw.Y * page_vppi / 1440;
                    Brush b = new SolidBrush(c.c_text);
                    g.DrawString(c.text, f.Make(page_vppi), b, textx, texty, StringFormat.GenericTypographic);
                    b.Dispose();
                }
            }
            if (PagePost != null) PagePost(pnum, g, page_hppi, page_vppi, this);
            bool can = false;
            if (Cancel != null) can = Cancel();
            return can;
        }
        private Bitmap MakeBitmap(int pnum)
        {
            InfoPage page = (InfoPage)state.page.list[pnum - 1];
            Size s = Size.Empty;
            s.Width = page.size.Width * device.ppi / 1440;
            s.Height = page.size.Height * device.ppi / 1440;
            Bitmap b = new Bitmap(s.Width, s.Height);
            Graphics g = Graphics.FromImage(b);
            g.FillRectangle(Brushes.White, 0, 0, s.Width, s.Height);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
#if ! __MonoCS__
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
#endif
            if (PagePre != null) PagePre(pnum, g, device.ppi, device.ppi, this);
            int rende = 0;
            if (page.render == CanvasRenderMode.RenderByPage) rende = 4;
            for (int cycle = Math.Sign(rende); cycle <= rende; cycle++)
            {
                int icount = contents.Count;
                for (int icycle = 0; icycle < icount; icycle++)
                {
                    MyContent content = (MyContent)contents[icycle];
                    if (content.page == pnum)
                    {
                        if ((cycle == 0) || (cycle == content.type))
                        {
                            if (content is MyImage)
                            {
                                MyImage c = (MyImage)content;
                                Bitmap m = c.bshow;
                                int refer = c.refer;
                                if (refer != -1) m = ((MyImage)contents[refer]).bshow;
                                if (m != null)
                                {
                                    Rectangle rect = new Rectangle(c.pdraw.X * device.ppi / 1440,
                                                                   c.pdraw.Y * device.ppi / 1440,
                                                                   c.sdraw.Width * device.ppi / 1440,
                                                                   c.sdraw.Height * device.ppi / 1440);
                                    if ((rect.Width > 0) && (rect.Height > 0)) ImageDraw(g, m, rect);
                                }
                            }
                            if (content is MyPoly)
                            {
                                MyPoly c = (MyPoly)content;
                                int count = c.points.Length;
                                Point[] p = new Point[count];
                                int index;
                                for (index = 0; index < count; index++)
                                {
                                    p[index].X = c.points[index].X * device.ppi / 1440;
                                    p[index].Y = c.points[index].Y * device.ppi / 1440;
                                }
                                int wide = c.wide * device.ppi / 1440; if (wide < 1) wide = 1;
                                if (c.d_fill)
                                {
                                    Brush m = new SolidBrush(c.c_fill);
                                    g.FillPolygon(m, p);
                                    m.Dispose();
                                }
                                if (c.d_line)
                                {
                                    Pen m = new Pen(c.c_line, (float)wide);
                                    g.DrawPolygon(m, p);
                                    m.Dispose();
                                }
                            }
                            if (content is MyLine)
                            {
                                MyLine c = (MyLine)content;
                                int ax = c.a.X * device.ppi / 1440;
                                int ay = c.a.Y * device.ppi / 1440;
                                int bx = c.b.X * device.ppi / 1440;
                                int by = c.b.Y * device.ppi / 1440;
                                int wide = c.wide * device.ppi / 1440; if (wide < 1) wide = 1;
                                Pen p = new Pen(c.c_line, (float)wide);
                                g.DrawLine(p, ax, ay, bx, by);
                                p.Dispose();
                            }
                            if (content is MyWord)
                            {
                                MyWord c = (MyWord)content;
                                MyFont f = (MyFont)fonts[c.fnum];
                                int textx = c.pdraw.X * device.ppi / 1440;
                                int texty = c.pdraw.Y * device.ppi / 1440;
                                Brush m = new SolidBrush(c.c_text);
                                g.DrawString(c.text, f.Make(device.ppi), m, textx, texty, StringFormat.GenericTypographic);
                                m.Dispose();
                            }
                        }
                    }
                }
            }
            int tcount = sigcaps.Count;
            for (int tindex = 0; tindex < tcount; tindex++)
            {
                MySigCap c = (MySigCap)sigcaps[tindex];
                if (c.page == pnum)
                {
                    Bitmap m = c.bshow;
                    if (m != null)
                    {
                        Bitmap n = new Bitmap(m);
                        n.MakeTransparent(Color.White);
                        Rectangle rect = new Rectangle(c.pdraw.X * device.ppi / 1440,
                                                       c.pdraw.Y * device.ppi / 1440,
                                                       c.sdraw.Width * device.ppi / 1440,
                                                       c.sdraw.Height * device.ppi / 1440);
                        if ((rect.Width > 0) && (rect.Height > 0)) g.DrawImage(n, rect);
                        n.Dispose();
                    }
                }
            }
            int dcount = sigdates.Count;
            for (int dindex = 0; dindex < dcount; dindex++)
            {
                MySigDate c = (MySigDate)sigdates[dindex];
                if ((c.page == pnum) && (c.text.Length > 0))
                {
                    MyFont f = (MyFont)fonts[c.fnum];
                    int textx = c.pdraw.X * device.ppi / 1440;
                    int texty = c.pdraw.Y * device.ppi / 1440;
                    Brush m = new SolidBrush(c.c_text);
                    g.DrawString(c.text, f.Make(device.ppi), m, textx, texty, StringFormat.GenericTypographic);
                    m.Dispose();
                }
            }
            if (PagePost != null) PagePost(pnum, g, device.ppi, device.ppi, this);
            g.Dispose();
            return b;
        }

        //==========================================================
        private MySigCap FindSigCap(string name)
        {
            MySigCap m = null;
            foreach (MySigCap cap in this.sigcaps)
            {
                if (string.Compare(name, cap.name, true) == 0)
                {
                    m = cap;
                    break;
                }
            }
            return m;
        }
        //==========================================================
        private MySigDate FindSigDate(string name)
        {
            MySigDate m = null;
            foreach (MySigDate date in this.sigdates)
            {
                if (string.Compare(name, date.name, true) == 0)
                {
                    m = date;
                    break;
                }
            }
            return m;
        }
        //==========================================================
        private int Relative(string s, int n)
        {
            int m;
            if (s.StartsWith("+")) m = n + String_Int(s.Substring(1));
            else if (s.StartsWith("-")) m = n - String_Int(s.Substring(1));
            else m = String_Int(s);
            return m;
        }
        //==========================================================
        private int String_Int(string s) { return MyConvert.ToInt32(s); }
        //==========================================================
        private decimal String_Decimal(string s) { return MyConvert.ToDecimal(s); }
        //==========================================================
        private bool String_Bool(string s) { return MyConvert.ToBoolean(s); }
        //==========================================================
        private bool ParamIsAlpha(string s)
        {
            bool valid = true;
            int count = s.Length;
            for (int i = 0; i < count; i++)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c) || char.IsLetter(c)) continue;
                valid = false;
                break;
            }
            return valid;
        }
        //==========================================================
        private bool ParamIsNumeric(string s)
        {
            bool valid = true;
            int count = s.Length;
            for (int i = 0; i < count; i++)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c) || (c == '+') || (c == '-') || char.IsDigit(c)) continue;
                valid = false;
                break;
            }
            return valid;
        }
    }
}
