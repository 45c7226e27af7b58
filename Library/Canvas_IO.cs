/*
 * Saves a canvas's pages, fonts, drawn content and signature fields to a tagged binary file, and
 * reads such files back either in place of the current canvas or appended after it. FileOut writes
 * a header and then records that each start with a one-byte tag, ending with a zero tag. FileIn
 * reads the tags in a loop and dispatches on each one until that zero tag. TextIn and DataIn pass
 * Base64 text or raw bytes through a temporary file into FileIn. Import copies another in-memory
 * Canvas directly. Whenever content is appended, FileIn and Import shift page numbers by the
 * current page count, remap font numbers, and rebase image references by the current content
 * count.
 */
using System.IO;
using System.Text;
using System.Drawing;
using System.Collections;
using System.Runtime.InteropServices;

namespace Library
{
    public partial class Canvas
    {
        /// <summary>
        /// Writes the records in a fixed order: page size, page sizes, render modes, fonts,
        /// contents, signature captures, signature dates. FileIn relies on part of this order: word
        /// and sig-date records store their font as a byte index, and FileIn can only resolve that
        /// index through font records it has already read. FileMode.Create creates fname or
        /// overwrites an existing file.
        /// </summary>
        public void FileOut(string fname)
        {
            int i, len;
            // Every string is written as an Int16 byte count followed by its UTF-8 bytes. The
            // count is in bytes, not characters, so "Ab" writes 2 but a single CJK character
            // writes 3.
            UTF8Encoding encode = new UTF8Encoding();

            FileStream fs = new FileStream(fname, FileMode.Create, FileAccess.Write);

            // The header goes first because FileIn reads a FileHead and passes it to
            // CanvasHead.Test before it reads any tag.
            CanvasHead head = new CanvasHead();
            head.Write(fs);

            // The page-size record comes first so that FileIn, when not appending, resets the
            // canvas to this size before later records set individual pages.
            ByteStream.PutByte(fs, 0xFF);
            ByteStream.PutInt32(fs, this.state.page.psize.Width);
            ByteStream.PutInt32(fs, this.state.page.psize.Height);

            // Only Save ViewSizeArray
            // ViewSizeArray

            ByteStream.PutByte(fs, 0xFE);
            // The page count is followed by one Int32 width/height pair per page. Pages are
            // numbered from 1, hence GetSize(i + 1).
            ByteStream.PutInt16(fs, (short)this.state.page.total);
            len = this.state.page.total;
            for(i = 0; i < len; i ++) 
            {
                Size ss = this.state.page.GetSize(i + 1);
                ByteStream.PutInt32(fs, ss.Width);
                ByteStream.PutInt32(fs, ss.Height);
            }

            // PageRender

            ByteStream.PutByte(fs, 0xFD);
            ByteStream.PutInt16(fs, (short)this.state.page.total);
            len = this.state.page.total;
            for(i = 0; i < len; i ++) 
            {
                // The render mode enum is narrowed to one byte. FileIn casts that byte straight
                // back to CanvasRenderMode.
                byte render = (byte)(int)(this.state.page.GetRender(i + 1));
                ByteStream.PutByte(fs, render);
            }

            // Fonts are written in list order, so the k-th font record in the file corresponds to
            // fonts[k]. That is the same index the word and sig-date records store as their font
            // byte.
            len = this.fonts.Count;
            for(i = 0; i < len; i ++) 
            {
                MyFont f = (MyFont)this.fonts[i];

                ByteStream.PutByte(fs, 0x01);

                byte[] tmp = encode.GetBytes(f.name);                
                int flen = tmp.Length;

                ByteStream.PutInt16(fs, (short )flen);
                fs.Write(tmp, 0, flen);

                // The size is cast to a single byte, so only values 0 to 255 survive a round trip.
                ByteStream.PutByte(fs, (byte)f.size);

                // Style flags are packed into bits 0, 1, 2, 4 and 5 of one byte, and bit 3 is
                // never set here. FileIn tests the same five masks to unpack them.
                byte opt = 0x00;
                if(f.bold == true) opt |= 1; //2^0
                if(f.under == true) opt |= 2; //2^1
                if(f.italic == true) opt |= 4; //2^2
                if(f.super == true) opt |= 16; //2^4
                if(f.sub == true) opt |= 32; //2^5

                ByteStream.PutByte(fs, opt);
            }

            // Contents are written in list order, with a separate type test for each of the four
            // kinds. An image's refer value is a position in this list, and FileIn rebuilds the
            // same positions by appending records in the order it reads them.
            len = this.contents.Count;
            for(i = 0; i < len; i ++) 
            {
                MyContent o = (MyContent)this.contents[i];

                if(o is MyWord) 
                {
                    MyWord w = (MyWord)o;

                    ByteStream.PutByte(fs, 0x02);

                    // Page and coordinates are stored as Int16, so only values from -32768 to
                    // 32767 round-trip unchanged.
                    ByteStream.PutInt16(fs, (short)w.page);
                    ByteStream.PutInt16(fs, (short)w.pdraw.X);
                    ByteStream.PutInt16(fs, (short)w.pdraw.Y);

                    // The font is stored as a one-byte index into fonts, which limits words to the
                    // first 256 fonts.
                    ByteStream.PutByte(fs, (byte)w.fnum);
                    // ToArgb packs the colour into one Int32 holding alpha, red, green and blue.
                    // FileIn rebuilds it with Color.FromArgb, which restores the channels but not
                    // a named-colour identity.
                    ByteStream.PutInt32(fs, w.c_text.ToArgb());

                    byte[] tmp = encode.GetBytes(w.text);                
                    int flen = tmp.Length;

                    ByteStream.PutInt16(fs, (short )flen);
                    fs.Write(tmp, 0, flen);
                }

                if(o is MyLine) 
                {
                    MyLine l = (MyLine)o;

                    ByteStream.PutByte(fs, 0x03);

                    ByteStream.PutInt16(fs, (short)l.page);

                    ByteStream.PutInt16(fs, (short)l.a.X);
                    ByteStream.PutInt16(fs, (short)l.a.Y);

                    ByteStream.PutInt16(fs, (short)l.b.X);
                    ByteStream.PutInt16(fs, (short)l.b.Y);

                    ByteStream.PutInt16(fs, (short)l.wide);
                    ByteStream.PutInt32(fs, l.c_line.ToArgb());
                }

                if(o is MyPoly) 
                {
                    MyPoly l = (MyPoly)o;

                    ByteStream.PutByte(fs, 0x04);

                    ByteStream.PutInt16(fs, (short)l.page);

                    // The poly record holds an Int16 point count followed by that many X/Y Int16
                    // pairs. FileIn allocates its Point array from this count.
                    int npt = l.points.Length;

                    ByteStream.PutInt16(fs, (short)npt);
                    for(int j = 0; j < npt; j ++) 
                    {
                        ByteStream.PutInt16(fs, (short)l.points[j].X);
                        ByteStream.PutInt16(fs, (short)l.points[j].Y);
                    }

                    ByteStream.PutInt16(fs, (short)l.wide);

                    // Bit 0 marks that the outline is drawn and bit 1 that the fill is drawn. When
                    // loading, FileIn marks the page dirty only for the parts whose bit is set.
                    byte opt = 0x00;
                    if(l.d_line == true) opt |= 1; //2^0
                    if(l.d_fill == true) opt |= 2; //2^1

                    ByteStream.PutByte(fs, opt);

                    ByteStream.PutInt32(fs, l.c_line.ToArgb());
                    ByteStream.PutInt32(fs, l.c_fill.ToArgb());
                }

                if(o is MyImage) 
                {
                    MyImage w = (MyImage)o;

                    ByteStream.PutByte(fs, 0x05);

                    ByteStream.PutInt16(fs, (short)w.page);
                    ByteStream.PutInt16(fs, (short)w.pdraw.X);
                    ByteStream.PutInt16(fs, (short)w.pdraw.Y);

                    ByteStream.PutInt16(fs, (short)w.sdraw.Width);
                    ByteStream.PutInt16(fs, (short)w.sdraw.Height);

                    // A refer of -1 means the image carries its own bitmap. Any other value is the
                    // content index of the image whose pixels it shares. Mode byte 0 is followed
                    // by that Int16 index; mode byte 1 is followed by an Int32 length and the
                    // encoded image bytes.
                    int n = w.refer;
                    if(n != -1) 
                    {
                        ByteStream.PutByte(fs, 0x00);
                        ByteStream.PutInt16(fs, (short )n);
                    }
                    else 
                    {
                        ByteStream.PutByte(fs, 0x01);

                        byte[] data = null;
                        // When CacheValid is true and CacheIn returns data for the cache file
                        // chosen by i_type, those already-encoded bytes are written without
                        // encoding bshow again.
                        if(w.CacheValid == true) 
                        {
                            data = this.CacheIn(w.CacheFile(this.i_type));
                        }

                        // Otherwise bshow is encoded by ImageSave into a temporary file, which is
                        // read back whole and then deleted. When caching is valid, the bytes are
                        // also stored with CacheOut, so the next save can take the cached path
                        // above.
                        if(data == null) 
                        {
                            string tmp = Path.GetTempFileName();
                            this.ImageSave(w.bshow, tmp);

                            FileStream fs4 = new FileStream(tmp, FileMode.Open, FileAccess.Read);
                                int clen = (int)fs4.Length;
                                    data = new byte[clen];

                                    fs4.Read(data, 0, clen);
                                fs4.Close();

                            File.Delete(tmp);

                            if(w.CacheValid == true) 
                            {
                                this.CacheOut(w.CacheFile(this.i_type), data);
                            }
                        }

                        // The Int32 length prefix lets FileIn check the length against the bytes
                        // left in the stream before it allocates a buffer.
                        ByteStream.PutInt32(fs, data.Length);
                        fs.Write(data, 0, data.Length);
                    }
                }
            }

            len = this.sigcaps.Count;
            for(i = 0; i < len; i ++) 
            {
                // Signature capture records come after all content records. FileIn places them in
                // the separate sigcaps list rather than in contents.
                MySigCap t = (MySigCap)this.sigcaps[i];

                ByteStream.PutByte(fs, 0x06);

                ByteStream.PutInt16(fs, (short)t.page);
                ByteStream.PutInt16(fs, (short)t.pdraw.X);
                ByteStream.PutInt16(fs, (short)t.pdraw.Y);

                ByteStream.PutInt16(fs, (short)t.sdraw.Width);
                ByteStream.PutInt16(fs, (short)t.sdraw.Height);

                byte[] tmp = encode.GetBytes(t.name);                
                int flen = tmp.Length;

                ByteStream.PutInt16(fs, (short )flen);
                fs.Write(tmp, 0, flen);

                // The three booleans and the ink colour are written in this order: system,
                // certify, ink, signed. FileIn reads them back in exactly the same order.
                ByteStream.PutBoolean(fs, t.system);
                ByteStream.PutBoolean(fs, t.certify);

                ByteStream.PutInt32(fs, t.c_ink.ToArgb());
                ByteStream.PutBoolean(fs, t.signed);

                // The empty default means a capture with no bitmap writes a length of 0 and no
                // image bytes. FileIn then leaves bshow unset.
                tmp = new byte[0];

                if(t.bshow != null) 
                {
                    string file3 = Path.GetTempFileName();
                    this.ImageSave(t.bshow, file3);

                    FileStream fs3 = new FileStream(file3, FileMode.Open, FileAccess.Read);
                    flen = (int)fs3.Length;

                    tmp = new byte[flen];
                    fs3.Read(tmp, 0, flen);
                    fs3.Close();

                    File.Delete(file3);
                }

                ByteStream.PutInt32(fs, tmp.Length);

                if(tmp.Length > 0) 
                {
                    fs.Write(tmp, 0, tmp.Length);
                }
            }

            len = this.sigdates.Count;
            for(i = 0; i < len; i ++) 
            {
                // A sig-date record holds three length-prefixed strings (link, name, format), then
                // the date, a font index byte and the text colour.
                MySigDate t = (MySigDate)this.sigdates[i];

                ByteStream.PutByte(fs, 0x07);

                ByteStream.PutInt16(fs, (short)t.page);
                ByteStream.PutInt16(fs, (short)t.pdraw.X);
                ByteStream.PutInt16(fs, (short)t.pdraw.Y);

                byte[] tmp = encode.GetBytes(t.link);                
                int flen = tmp.Length;

                ByteStream.PutInt16(fs, (short )flen);
                fs.Write(tmp, 0, flen);

                tmp = encode.GetBytes(t.name);                
                flen = tmp.Length;

                ByteStream.PutInt16(fs, (short )flen);
                fs.Write(tmp, 0, flen);

                tmp = encode.GetBytes(t.format);                
                flen = tmp.Length;

                ByteStream.PutInt16(fs, (short)flen);
                fs.Write(tmp, 0, flen);

                // PutDateTime and GetDateTime are used as a pair, so the date layout is whatever
                // ByteStream defines for both.
                ByteStream.PutDateTime(fs, t.dshow);
                ByteStream.PutByte(fs, (byte)t.fnum);
                ByteStream.PutInt32(fs, t.c_text.ToArgb());
            }

            //下面的 Byte=0x00 有争议
            ByteStream.PutByte(fs, 0x00);
            // The zero byte written just before closing is the tag that makes FileIn's read loop
            // stop. Without it, FileIn would run past the last record.
            fs.Close();
        }

        //======================================================================

        public void TextIn(string text)
        {
            // Replaces the current canvas rather than appending to it.
            TextIn(text, false);
        }

        public void TextIn(string text, bool append)
        {
            // Malformed Base64 makes Convert throw before DataIn runs, so the canvas is left
            // untouched.
            byte[] data = System.Convert.FromBase64String(text);
            DataIn(data, append);
        }

        //======================================================================

        public void DataIn(byte[] data)
        {
            DataIn(data, false);
        }

        public void DataIn(byte[] data, bool append)
        {
            // FileIn reads only from a path, so the bytes are staged in a temporary file. The
            // finally block deletes that file whether FileIn returns normally or throws.
            string tmp = Path.GetTempFileName();
            RawFile.Write(tmp, data);

            try
            {
                FileIn(tmp, append);
            }
            finally
            {
                File.Delete(tmp);
            }
        }

        //======================================================================

        public void FileIn(string fname)
        {
            FileIn(fname, false);
        }

        /// <summary>
        /// When append is false, the canvas is reset and the file's records replace its contents.
        /// When append is true, pages, fonts, contents and signature fields are added after the
        /// existing ones. Records are handled by their tag, in whatever order the file holds them,
        /// until a zero tag is read.
        /// </summary>
        public void FileIn(string fname, bool append)
        {
            // A file not found leaves the canvas as it was.
            if(append == false && File.Exists(fname) == true) 
            {
                // This first reset clears the canvas before any records arrive. The 0xFF record
                // then resets it again using the page size stored in the file.
                this.Reset(this.device.name);
            }

            if(File.Exists(fname) == true) 
            {
                // The 1x1 bitmap exists only to supply a Graphics object for TextSize, which
                // measures words and sig dates. Both are disposed after the stream is closed.
                Bitmap bmp = new Bitmap(1, 1);
                Graphics g = Graphics.FromImage(bmp);
                UTF8Encoding encode = new UTF8Encoding();

                FileStream fs = new FileStream(fname, FileMode.Open, FileAccess.Read);

                CanvasHead head = new CanvasHead();
                FileHead temp = new FileHead(head);

                // The header is read and tested before any record. Its VerMajor and VerMinor
                // fields select the 1.0 branches below.
                temp.Read(fs);
                head.Test(temp);

                // pre is the page count after any reset. Every page number read from the file is
                // shifted by it: appending a file whose words sit on page 1 onto a 3-page canvas
                // puts them on page 4.
                int pre = this.state.page.total;
                // afonts maps a font's position in the file to the canvas font number that
                // LoadFont returned for it. The k-th 0x01 record fills afonts[k].
                ArrayList afonts = new ArrayList(); //临时

                // For each image record in file order, imageindex holds the content index where
                // that image was placed. It is used only to resolve references in 1.0 files.
                ArrayList imageindex = new ArrayList();
                // firstcontent is the content count before loading. References in files newer than
                // 1.0 are offsets from this value.
                int firstcontent = this.contents.Count;

                // Only the 0x00 tag clears ends, and the loop breaks after that tag. The only
                // other way out of the loop is an exception.
                bool ends = true;
                while(true) 
                {
                    byte mark = ByteStream.GetByte(fs);

                    switch(mark) 
                    {
                        case 0x00:
                            ends = false;
                        break;

                        //=============================================

                        case 0xFF:
                            int xx = ByteStream.GetInt32(fs);
                            int yy = ByteStream.GetInt32(fs);

                            // When appending, the stored page size is read but ignored, so the
                            // existing canvas keeps its own size.
                            if(append == false) 
                            {
                                this.Reset(this.device.name, xx, yy);
                            }
                        break;

                        case 0xFE:
                            int pp = ByteStream.GetInt16(fs);

                            for(int i = 0; i < pp; i ++) 
                            {
                                int w = ByteStream.GetInt32(fs);
                                int h = ByteStream.GetInt32(fs);

                                // Sizes are set on the shifted page numbers, just after the pages
                                // already on the canvas.
                                this.state.page.SetSize(pre + i + 1, new Size(w, h));
                            }

                            //Version < Canvas 1.1 
                            if((temp.VerMajor == 0x01) && (temp.VerMinor == 0x00)) 
                            {
                                // Version 1.0 files have no 0xFD render record, so every page
                                // loaded from them gets RenderByGroup.
                                for(int i = 0; i < pp; i ++) 
                                    this.state.page.SetRender(pre + i + 1, CanvasRenderMode.RenderByGroup);
                            }
                        break;

                        case 0xFD:
                            // Version 1.1
                            int pager = ByteStream.GetInt16(fs);

                            for(int i = 0; i < pager; i ++) 
                            {
                                byte render = ByteStream.GetByte(fs);
                                // This reverses FileOut's cast of the enum to a byte, one byte per
                                // page, and applies each mode to the shifted page number.
                                this.state.page.SetRender(pre + i + 1, (CanvasRenderMode)render);
                            }
                        break;

                        //=============================================

                        case 0x01:
                            // The font name is an Int16 byte count followed by that many UTF-8
                            // bytes. The size byte and the style-flag byte follow.
                            int flen = ByteStream.GetInt16(fs);

                            byte[] barr = new byte[flen];
                            fs.Read(barr, 0, flen);

                            string name = encode.GetString(barr, 0, flen);
                            int size = (int)ByteStream.GetByte(fs);

                            byte opt = ByteStream.GetByte(fs);
                            bool bold = ((opt & 1) == 1) ? true : false;
                            bool under = ((opt & 2) == 2) ? true : false;
                            bool italic = ((opt & 4) == 4) ? true : false;
                            bool super = ((opt & 16) == 16) ? true : false;
                            bool sub = ((opt & 32) == 32) ? true : false;

                            // The canvas font number returned by LoadFont is stored in afonts.
                            // Later word and sig-date records look up their font through afonts
                            // rather than using the file's index directly.
                            int f = this.LoadFont(name, size, bold, under, italic, super, sub);
                            afonts.Add(f);

                        break;

                        //=============================================

                        case 0x02:
                            MyWord word = new MyWord();

                            word.page = pre + ByteStream.GetInt16(fs);

                            word.pdraw.X = (int)ByteStream.GetInt16(fs);
                            word.pdraw.Y = (int)ByteStream.GetInt16(fs);

                            // The stored byte is an index into afonts, so it must refer to a font
                            // record read earlier. For example, byte 1 selects the font number
                            // assigned to the second font record.
                            word.fnum = (int)afonts[ByteStream.GetByte(fs)];
                            word.c_text = Color.FromArgb(ByteStream.GetInt32(fs));

                            int wlen = ByteStream.GetInt16(fs);

                            byte[] larr = new byte[wlen];
                            fs.Read(larr, 0, wlen);

                            word.text = encode.GetString(larr, 0, wlen);
                            // The drawn size is not stored in the file. It is recomputed from the
                            // text and font using the device paper's vertical resolution.
                            word.sdraw = this.TextSize(word.text, (MyFont)this.fonts[word.fnum], this.device.paper.ppi.Height, g);

                            // The page is marked dirty with the result of ColorTest on the text
                            // colour. Lines, polygons, captures and dates do the same with their
                            // own colours below.
                            this.Dirty(word.page, this.ColorTest(word.c_text));
                            this.contents.Add(word);
                        break;

                        case 0x03:
                            MyLine line = new MyLine();

                            line.page = pre + ByteStream.GetInt16(fs);

                            line.a.X = (int)ByteStream.GetInt16(fs);
                            line.a.Y = (int)ByteStream.GetInt16(fs);

                            line.b.X = (int)ByteStream.GetInt16(fs);
                            line.b.Y = (int)ByteStream.GetInt16(fs);

                            line.wide = ByteStream.GetInt16(fs);
                            line.c_line = Color.FromArgb(ByteStream.GetInt32(fs));

                            this.Dirty(line.page, this.ColorTest(line.c_line));
                            this.contents.Add(line);
                        break;

                        case 0x04:
                            MyPoly poly = new MyPoly();

                            poly.page = pre + ByteStream.GetInt16(fs);

                            int npt = ByteStream.GetInt16(fs);
                            poly.points = new Point[npt];

                            for(int i = 0; i < npt; i ++) 
                            {
                                poly.points[i].X = (int)ByteStream.GetInt16(fs );
                                poly.points[i].Y = (int)ByteStream.GetInt16(fs );
                            }

                            poly.wide = ByteStream.GetInt16(fs);

                            byte op2 = ByteStream.GetByte(fs);
                            if((op2 & 1) == 1) poly.d_line = true;
                            if((op2 & 2) == 2) poly.d_fill = true;

                            poly.c_line = Color.FromArgb(ByteStream.GetInt32(fs));
                            poly.c_fill = Color.FromArgb(ByteStream.GetInt32(fs));

                            // Only the outline and fill that are actually drawn mark the page
                            // dirty, matching the flag bits read above.
                            if(poly.d_line == true) 
                            {
                                this.Dirty(poly.page, this.ColorTest(poly.c_line));
                            }

                            if(poly.d_fill == true) 
                            {
                                this.Dirty(poly.page, this.ColorTest(poly.c_fill));
                            }

                            this.contents.Add(poly);
                        break;

                        case 0x05:
                            MyImage image = new MyImage();

                            image.page = pre + ByteStream.GetInt16(fs);

                            image.pdraw.X = (int)ByteStream.GetInt16(fs);
                            image.pdraw.Y = (int)ByteStream.GetInt16(fs);

                            image.sdraw.Width = (int)ByteStream.GetInt16(fs);
                            image.sdraw.Height = (int)ByteStream.GetInt16(fs);

                            byte mode = ByteStream.GetByte(fs);
                            switch(mode) 
                            {
                                case 0x00:
                                    // The Int16 reference is read the same way for every version.
                                    // Only the way it is mapped to a content index differs below.
                                    int refer = ByteStream.GetInt16(fs);

                                    //Version < Canvas 1.1
                                    if((temp.VerMajor == 0x01) && (temp.VerMinor == 0x00)) 
                                    {
                                        // In 1.0 files the reference counts image records only, so
                                        // imageindex translates it to a content index. For
                                        // example, refer 1 becomes the content position of the
                                        // second image loaded.
                                        image.refer = (int)imageindex[refer];
                                    }
                                    else 
                                    {
                                        // In newer files the reference is a content index in the
                                        // writer's list, shifted past the existing content. For
                                        // example, with firstcontent 10, refer 3 becomes 13.
                                        image.refer = firstcontent + refer;
                                    }
                                break;

                                case 0x01:
                                    int size2 = ByteStream.GetInt32(fs);
                                    // The length is checked against the bytes left in the stream
                                    // before the buffer is allocated.
                                    CheckRecordLength(fs, size2, fname);

                                    byte[] data = new byte[size2];
                                    fs.Read(data, 0, size2);

                                    // The image bytes are written to a temporary file so the
                                    // bitmap can be loaded from a path. The file is deleted once
                                    // the bitmap has been loaded.
                                    string file3 = Path.GetTempFileName();

                                    FileStream fs3 = new FileStream(file3, FileMode.Create, FileAccess.Write);
                                    fs3.Write(data, 0, size2);
                                    fs3.Close();

                                    image.bshow = Picture.SafeLoad(file3);
                                    File.Delete(file3);
                                break;
                            }

                            // Image records mark the page dirty with the constant 2 instead of a
                            // ColorTest result.
                            this.Dirty(image.page, 2);

                            //Version < Canvas 1.1
                            //为了支持旧的文件格式
                            imageindex.Add(this.contents.Count);
                            this.contents.Add(image);
                        break;

                        // Version 1.22 - 2008-05-12

                        case 0x06:
                            MySigCap sigcap = new MySigCap();

                            sigcap.page = pre + ByteStream.GetInt16(fs);

                            sigcap.pdraw.X = (int)ByteStream.GetInt16(fs);
                            sigcap.pdraw.Y = (int)ByteStream.GetInt16(fs);

                            sigcap.sdraw.Width = (int)ByteStream.GetInt16(fs);
                            sigcap.sdraw.Height = (int)ByteStream.GetInt16(fs);

                            int nlen = ByteStream.GetInt16(fs);

                            byte[] narr = new byte[nlen];
                            fs.Read(narr, 0,  nlen);

                            sigcap.name = encode.GetString(narr, 0,  nlen);

                            sigcap.system = ByteStream.GetBoolean(fs);
                            sigcap.certify = ByteStream.GetBoolean(fs);

                            sigcap.c_ink = Color.FromArgb(ByteStream.GetInt32(fs));
                            sigcap.signed = ByteStream.GetBoolean(fs);

                            int size3 = ByteStream.GetInt32(fs);
                            // The length is checked against the remaining bytes. A length of 0
                            // means no bitmap follows, and bshow stays unset.
                            CheckRecordLength(fs, size3, fname);

                            if(size3 > 0) 
                            {
                                byte[] bb = new byte[size3];
                                fs.Read(bb, 0, size3);

                                string file3 = Path.GetTempFileName();

                                FileStream fs3 = new FileStream(file3, FileMode.Create, FileAccess.Write);
                                fs3.Write(bb, 0, size3);
                                fs3.Close();

                                sigcap.bshow = Picture.SafeLoad(file3);
                                File.Delete(file3);
                            }

                            // A clashing name gets underscores appended until it is unique. If
                            // "Sign" and "Sign_" already exist, the loaded capture becomes
                            // "Sign__". The check also covers captures loaded earlier from the
                            // same file.
                            while(this.FindSigCap(sigcap.name) != null) 
                            {
                                sigcap.name += "_";
                            }

                            this.Dirty(sigcap.page, this.ColorTest(sigcap.c_ink));
                            this.sigcaps.Add(sigcap);
                        break;

                        case 0x07:
                            MySigDate sigdate = new MySigDate();

                            sigdate.page = pre + ByteStream.GetInt16(fs);

                            sigdate.pdraw.X = (int)ByteStream.GetInt16(fs);
                            sigdate.pdraw.Y = (int)ByteStream.GetInt16(fs);

                            int klen = ByteStream.GetInt16(fs);

                            byte[] karr = new byte[klen];
                            fs.Read(karr, 0, klen);

                            sigdate.link = encode.GetString(karr, 0, klen);

                            int nlen2 = ByteStream.GetInt16(fs);

                            byte[] narr2 = new byte[nlen2];
                            fs.Read(narr2, 0, nlen2);

                            sigdate.name = encode.GetString(narr2, 0, nlen2);

                            int flen2 = ByteStream.GetInt16(fs);

                            byte[] farr2 = new byte[flen2];
                            fs.Read(farr2, 0, flen2);

                            sigdate.format = encode.GetString(farr2, 0, flen2);

                            // The date is read in whatever layout PutDateTime wrote it.
                            sigdate.dshow = ByteStream.GetDateTime(fs);

                            // Like words, sig dates resolve their font byte through afonts, so a
                            // font record must precede them in the file.
                            sigdate.fnum = (int)afonts[ByteStream.GetByte(fs)];
                            sigdate.c_text = Color.FromArgb(ByteStream.GetInt32(fs));

                            // The drawn size is not stored in the file. It is measured here from
                            // the object's text property with the loaded font.
                            sigdate.sdraw = this.TextSize(sigdate.text, (MyFont)this.fonts[sigdate.fnum], this.device.paper.ppi.Height, g);

                            // Sig-date names are made unique with the same underscore rule used
                            // for captures.
                            while(this.FindSigDate(sigdate.name) != null) 
                            {
                                sigdate.name += "_";
                            }

                            this.Dirty(sigdate.page, this.ColorTest(sigdate.c_text));
                            this.sigdates.Add(sigdate);
                        break;

                        default:
                        // Records have no common length prefix, so an unknown tag cannot be
                        // skipped and aborts the load. Records read before it stay on the canvas.
                        throw new System.Exception("Library.Canvas - Unknown record type in file \"" + fname + "\"");
                    }

                    if(ends == false) break;
                }

                fs.Close();

                g.Dispose();
                bmp.Dispose();

                return;
            }

            // This is reached only when the file does not exist.
            throw new System.Exception("Library.Canvas - File \"" + fname + "\" not found");
        }

        /// <summary>
        /// Throws when a stored length is negative or larger than the bytes left after the current
        /// position. For example, with 100 bytes remaining, a length of 200 throws.
        /// </summary>
        private static void CheckRecordLength(FileStream fs, int size, string fname)
        {
            if(size < 0 || size > fs.Length - fs.Position) 
            {
                throw new System.Exception("Library.Canvas - Invalid record length in file \"" + fname + "\"");
            }
        }

        //======================================================================

        public void Import(Canvas canvas)
        {
            Import(canvas, false);
        }

        public void Import(Canvas canvas, bool append)
        {
            if(append == false) 
            {
                // When not appending, the canvas is reset to the source's page size before pre is
                // taken, so pre reflects the page count after the reset.
                this.Reset(this.device.name, canvas.PageSizeWidth, canvas.PageSizeHeight);
            }

            int i, len;

            // pre and firstcontent play the same roles as in FileIn. Source page numbers are
            // shifted by the page count, and image references by the content count.
            int pre = this.state.page.total;
            ArrayList fonts2 = new ArrayList(); //临时

            int firstcontent = this.contents.Count;

            len = canvas.state.page.total;
            // Each source page's size and render mode are copied onto the shifted page number.
            for(i = 0; i < len; i ++) 
            {
                this.state.page.SetSize(pre + i + 1, canvas.state.page.GetSize(i + 1));
                this.state.page.SetRender(pre + i + 1, canvas.state.page.GetRender(i + 1));
            }

            len = canvas.fonts.Count;
            for(i = 0; i < len; i ++) 
            {
                MyFont f = (MyFont)canvas.fonts[i];
                // fonts2[k] holds this canvas's font number for the source's font k. Cloned words
                // and sig dates are remapped through it.
                fonts2.Add(this.LoadFont(f.name, f.size, f.bold, f.under, f.italic, f.super, f.sub));
            }

            len = canvas.contents.Count;
            for(i = 0; i < len; i ++) 
            {
                MyContent o = (MyContent)canvas.contents[i];

                if(o is MyWord) 
                {
                    MyWord w = (MyWord)o;

                    // Each item is cloned before its page is shifted and its font is remapped.
                    MyWord w2 = w.Clone();
                    w2.page += pre;
                    w2.fnum = (int)fonts2[w2.fnum];

                    this.Dirty(w2.page, this.ColorTest(w2.c_text));
                    this.contents.Add(w2);
                }

                if(o is MyLine) 
                {
                    MyLine w = (MyLine)o;

                    MyLine w2 = w.Clone();
                    w2.page += pre;

                    this.Dirty(w2.page, this.ColorTest(w2.c_line));
                    this.contents.Add(w2);
                }

                if(o is MyPoly) 
                {
                    MyPoly w = (MyPoly)o;

                    MyPoly w2 = w.Clone();
                    w2.page += pre;

                    if(w2.d_line == true) 
                    {
                        this.Dirty(w2.page, this.ColorTest(w2.c_line));
                    }

                    if(w2.d_fill == true) 
                    {
                        this.Dirty(w2.page, this.ColorTest(w2.c_fill));
                    }

                    this.contents.Add(w2);
                }

                if(o is MyImage) 
                {
                    MyImage w = (MyImage)o;
                    MyImage w2 = w.Clone();

                    w2.page += pre;

                    //没有整体显示的图片
                    //不会被索引对象
                    //当本图为引用时

                    if(w2.refer != -1) 
                    {
                        // The reference is shifted past the existing content. If the target image
                        // is itself a reference, its target is used instead, so the copy points at
                        // the image holding the pixels. For example, with firstcontent 5, refer 2
                        // gives 7; if contents[7].refer is 4, the result is 4.
                        int n = w2.refer + firstcontent;
                        MyImage w3 = (MyImage)this.contents[n];

                        if(w3.refer != -1) 
                        {
                            n = w3.refer;
                        }

                        w2.refer = n;
                    }
                    else if(w2.crc != 0L) 
                    {
                        // For a copy with its own bitmap and a nonzero crc, only the images that
                        // existed before this import are searched. The first image with an equal
                        // crc turns the copy into a reference to it, and the copy's bitmap, cache
                        // flag and crc are cleared.
                        for(int j = 0; j < firstcontent; j ++) 
                        {
                            MyContent p = (MyContent)this.contents[j];
                            if(p is MyImage) 
                            {
                                MyImage w3 = (MyImage)p;

                                if(w3.crc == w2.crc) 
                                {
                                    w2.refer = j;
                                    w2.crc = 0L;
                                    w2.cache = false;
                                    w2.bshow = null;

                                    break;
                                }
                            }
                        }
                    }

                    // Images mark the page dirty with the constant 2, the same value FileIn uses.
                    this.Dirty(w2.page, 2);
                    this.contents.Add(w2);
                }
            }

            len = canvas.sigcaps.Count;
            for(i = 0; i < len; i ++) 
            {
                MySigCap w = (MySigCap)canvas.sigcaps[i];
                MySigCap w2 = w.Clone();

                w2.page += pre;

                // Unlike FileIn, a clashing name throws instead of being renamed. Items added
                // earlier in this call remain on the canvas.
                if(this.FindSigCap(w2.name) != null) 
                {
                    throw new System.Exception("Library.Canvas.Import [SigCap] - Duplicate name \"" + w2.name + "\"");
                }

                this.Dirty(w2.page, this.ColorTest(w2.c_ink));
                this.sigcaps.Add(w2);
            }

            len = canvas.sigdates.Count;
            for(i = 0; i < len; i ++) 
            {
                MySigDate w = (MySigDate)canvas.sigdates[i];
                MySigDate w2 = w.Clone();

                w2.page += pre;
                // The font is remapped before the name check, just as for words.
                w2.fnum = (int)fonts2[w2.fnum];

                if(this.FindSigDate(w2.name) != null) 
                {
                    throw new System.Exception("Library.Canvas.Import [SigDate] - Duplicate name \"" + w2.name + "\"");
                }

                this.Dirty(w2.page, this.ColorTest(w2.c_text));
                this.sigdates.Add(w2);
            }
        }

        //======================================================================

        public void ExportToPDF(string fname)
        {
            // Delegates to the two-argument overload with false as the second argument.
            ExportToPDF(fname, false);
        }

        //======================================================================
    }
}
