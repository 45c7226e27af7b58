/*
 * Writes the canvas's fonts, images, shapes and text to a single PDF 1.3 file, building every
 * object as text and writing it straight to disk. ExportToPDF emits objects in a fixed order:
 * document info, fonts, image masks, image data, one shared resource dictionary, catalog, page
 * tree, and then a content stream and page object for each page. Each object is numbered by its
 * position in the xrefs offset list, so later objects refer to earlier ones by computed numbers.
 * Both image passes compress pixels with the same inline LZW loop and may reuse bytes cached for
 * each image. ToReal and ToOctal format numbers and character escapes for the content streams.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

namespace Library
{
	public partial class Canvas
	{
		#region 輸出指令：PDF
		/// <summary>
		/// use_standard replaces each canvas font with one of the twelve built-in PDF base fonts
		/// instead of naming the font itself. Canvas coordinates are in 1/1440 inch and are turned
		/// into PDF points by *72/1440 throughout, truncating; for example 12240 becomes 612.
		/// </summary>
		public void ExportToPDF(string fname, bool use_standard)
		{
			FileStream fs = new FileStream(fname, FileMode.Create, FileAccess.Write);
			DateTime today = DateTime.Now;
			// The title is the part after the last backslash or slash; a name without one is used whole.
			string atitle = fname.Substring(fname.LastIndexOfAny(new char[] {'\\', '/'})+1);

			int i,j,k,m,n;

			// Running byte offset of the next write, summed from WriteString's return values and
			// the raw stream lengths. Each object's offset is taken from it before the object is
			// written, and the xref table and startxref depend on it staying exact.
			int pos = 0;
			// Offset of each object in write order; an object's number is xrefs.Count right after
			// its offset is added, so the first object is 1.
			ArrayList xrefs = new ArrayList();
			// x_font, x_image_m and x_image_d hold the count just before their group, so member t
			// (counting from 1) is object base + t; x_info, x_resource, x_root and x_pages hold
			// exact object numbers.
			int x_info = 0;
			int x_font = 0;
			int x_image_m = 0;
			int x_image_d = 0;
			int x_resource = 0;
			int x_root = 0;
			int x_pages = 0;

			// Keyed by content index: 0 means no mask or no image, otherwise the value is the
			// 1-based position among mask objects (h_mask) or image data objects (h_data).
			Hashtable h_mask = new Hashtable();
			Hashtable h_data = new Hashtable();

			// The order matters: index = family base (0 Times, 4 Helvetica, 8 Courier) plus 1 for
			// bold plus 2 for italic.
			ArrayList pdf_standard = new ArrayList();
			pdf_standard.Add("Times-Roman");
			pdf_standard.Add("Times-Bold");
			pdf_standard.Add("Times-Italic");
			pdf_standard.Add("Times-BoldItalic");
			pdf_standard.Add("Helvetica");
			pdf_standard.Add("Helvetica-Bold");
			pdf_standard.Add("Helvetica-Oblique");
			pdf_standard.Add("Helvetica-BoldOblique");
			pdf_standard.Add("Courier");
			pdf_standard.Add("Courier-Bold");
			pdf_standard.Add("Courier-Oblique");
			pdf_standard.Add("Courier-BoldOblique");

			// font-map
			ArrayList pdf_fonts = new ArrayList();
			// font_map[i] is the pdf_fonts index used for canvas font i, so several canvas fonts
			// can share one PDF font object and /F name.
			ArrayList font_map = new ArrayList();

			// 檔頭
			pos += WriteString(fs, "%PDF-1.3\r\n");

			// 文件
			xrefs.Add(pos);
			x_info = xrefs.Count;
			pos += WriteString(fs, x_info.ToString()+" 0 obj\r\n<<\r\n");
			pos += WriteString(fs, "  /Title ("+atitle+")\r\n");
			pos += WriteString(fs, "  /Creator (.NET Canvas Version 1)\r\n");
			pos += WriteString(fs, "  /Producer (Copyright 2003-"+today.Year+" TelnoVio, Inc.)\r\n");
			pos += WriteString(fs, "  /CreationDate (D:"+today.ToString("yyyyMMddHHmmss")+")\r\n");
			pos += WriteString(fs, ">>\r\nendobj\r\n");

			// 字型：設定
			n = fonts.Count;
			for ( i=0 ; i<n ; i++ )
			{
				MyFont mpfont = (MyFont) fonts[i];
				bool full_name = false;
				string pdf_font = mpfont.name;
				bool pdf_bold = mpfont.bold;
				bool pdf_italic = mpfont.italic;
				if ( use_standard )
				{
					full_name = true;
					j = 0;
					// Example: bold italic Arial gives 4+1+2 = 7, Helvetica-BoldOblique; a name
					// matching none of these stays in the Times group.
					if ( mpfont.name.IndexOf("Arial")!=-1 || mpfont.name.IndexOf("Calibri")!=-1 || mpfont.name.IndexOf("Century Gothic")!=-1 || mpfont.name.IndexOf("Tahoma")!=-1 || mpfont.name.IndexOf("Sans")!=-1 )
						j = 4;
					else
						if ( mpfont.name.IndexOf("Courier")!=-1 )
							j = 8;
					if ( mpfont.bold )
						j++;
					if ( mpfont.italic )
						j+=2;
					pdf_font = (string) pdf_standard[j];
				}
				// An existing PDF_Font that matches is reused, otherwise a new one is added;
				// either way j ends as its index.
				bool exist = false;
				for ( j=0 ; j<pdf_fonts.Count ; j++ )
				{
					if ( ((PDF_Font)pdf_fonts[j]).IsMatch( full_name, pdf_font, pdf_bold, pdf_italic ) )
					{
						exist = true;
						break;
					}
				}
				if ( !exist )
				{
					j = pdf_fonts.Add( new PDF_Font( full_name, pdf_font, pdf_bold, pdf_italic ) );
				}
				font_map.Add(j);
			}
			x_font = xrefs.Count;
			n = pdf_fonts.Count;
			for ( i=0 ; i<n ; i++ )
			{
				PDF_Font pdf_font = (PDF_Font) pdf_fonts[i];
				xrefs.Add(pos);
				pos += WriteString(fs, xrefs.Count.ToString()+" 0 obj\r\n<<\r\n");
				pos += WriteString(fs, "  /Type /Font\r\n");
				pos += WriteString(fs, "  /Subtype /"+pdf_font.Subtype+"\r\n");
				pos += WriteString(fs, "  /BaseFont /"+pdf_font.BaseFont+"\r\n");
				pos += WriteString(fs, "  /Encoding /"+pdf_font.Encoding+"\r\n");
				pos += WriteString(fs, ">>\r\nendobj\r\n");
			}

			// 遮罩
			x_image_m = xrefs.Count;
			n = contents.Count;
			for ( i=0 ; i<n ; i++ )
			{
				MyContent pc = (MyContent) contents[i];
				if ( pc is MyImage )
				{
					MyImage mc = (MyImage) pc;
					Bitmap bshow = mc.bshow;
					// 點陣
					if ( bshow != null )
					{
						int w_pattern = bshow.Size.Width;
						int h_pattern = bshow.Size.Height;
						// Mask stream: one bit per pixel, each row padded to whole bytes, most
						// significant bit first. A fully transparent pixel (alpha 0) gives 1,
						// which under the default image mask decoding leaves the page unchanged;
						// any other alpha gives 0 and lets the image paint.
						if ( Imaging.HasMask(bshow) )
						{
							// 快取檔
							byte[] mpdf = null;
							// A cached stream is used when available; a null from CacheIn falls
							// through to compressing again, and the fresh bytes are then stored
							// back.
							if ( mc.CacheValid )
							{
								mpdf = CacheIn(mc.CacheFile("PDF_Mask"));
							}
							if ( mpdf==null )
							{
								// 像素
								int[] pattern = Imaging.GetPixels(bshow);
								// 像素壓縮
								PDF_Table table = new PDF_Table();
								// LZW for LZWDecode: codes start 9 bits wide and open with a clear
								// code; last is the longest string already in the table and old is
								// its code.
								PDF_Bits pdf = new PDF_Bits();
								int len = 0;
								int cur = 0;
								len = 9;
								cur = table.c_cc;
								pdf.Data(len, cur);
								string last = string.Empty;
								string any = string.Empty;
								int old = 0;
								for ( j=0 ; j<h_pattern ; j++ )
								{
									// k steps through the row eight pixels at a time. Pixels past
									// the width read as o = 0, alpha 0, so pad bits become 1; a
									// row of 10 opaque pixels gives bytes 0x00 and 0x3F.
									for ( k=0 ; k<w_pattern ; k+=8 )
									{
										byte b = 0;
										for ( m=0 ; m<8 ; m++ )
										{
											b = (byte)(b<<1);
											int o = 0;
											if ( k+m<w_pattern )
											{
												o = pattern[j*w_pattern+k+m];
											}
											int alpha = (o>>24)&0xFF;
											if ( alpha==0 )
											{
												b |= 1;
											}
										}
										// Each byte becomes a one-character string so that table
										// lookups work on strings of byte values.
										string newc = new string((char)b, 1);
										any = last + newc;
										// Find in table
										int found;
										found = table.Find(any);
										// When last plus this byte is new, output old, the code of
										// last, add the new string, and restart from the single
										// byte, whose code is its own value.
										if ( found==-1 )
										{
											// Not found
											found = b;
											last = newc;
											// => data
											cur = old;
											pdf.Data(len, cur);
											// => add table
											table.Add(any);
											// Once the table fills the current width, the next
											// code needs one more bit; at 12 bits a clear code is
											// sent, still 12 bits wide, and the table and width
											// reset.
											if ( table.snum==1<<len )
											{
												if ( len==12 )
												{
													// reset
													cur = table.c_cc;
													pdf.Data(len, cur);
													table.Init();
													// => back to 9 bit string
													len = 9;
												}
												else
												{
													// => add one bit more
													len = len + 1;
												}
											}
										}
										else
										{
											last = any;
										}
										old = found;
									}
								}
								// => last data
								cur = old;
								// Flush the code of the pending string, then end-of-information,
								// both in the current width.
								pdf.Data(len, cur);
								// => eoi
								cur = table.c_eoi;
								pdf.Data(len, cur);

								mpdf = pdf.Get();
								if ( mc.CacheValid )
								{
									CacheOut(mc.CacheFile("PDF_Mask"), mpdf);
								}
							}
							// 全綠(遮罩)
							xrefs.Add(pos);
							// /Length is the compressed byte count, and pos adds it directly
							// because these bytes go through fs.Write rather than WriteString.
							pos += WriteString(fs, xrefs.Count.ToString()+" 0 obj\r\n<<\r\n");
							pos += WriteString(fs, "  /Type /XObject\r\n");
							pos += WriteString(fs, "  /Subtype /Image\r\n");
							pos += WriteString(fs, "  /ImageMask true\r\n");
							pos += WriteString(fs, "  /Width "+w_pattern+"\r\n");
							pos += WriteString(fs, "  /Height "+h_pattern+"\r\n");
							pos += WriteString(fs, "  /BitsPerComponent 1\r\n");
							pos += WriteString(fs, "  /Length "+mpdf.Length+"\r\n");
							pos += WriteString(fs, "  /Filter /LZWDecode\r\n");
							pos += WriteString(fs, ">>\r\nstream\r\n");
							fs.Write(mpdf, 0, mpdf.Length);
							pos += mpdf.Length;
							pos += WriteString(fs, "\r\nendstream\r\nendobj\r\n");
							// => set reference
							h_mask[i] = xrefs.Count-x_image_m;
						}
						else
						{
							// => no mask
							h_mask[i] = 0;
						}
					}
					else
					{
						// => no image
						h_mask[i] = 0;
					}
				}
			}

			// 資料
			bool use_mask = false;
			// Image data pass: it walks contents in the same order as the mask pass, so h_data and
			// h_mask line up by content index.
			x_image_d = xrefs.Count;
			n = contents.Count;
			for ( i=0 ; i<n ; i++ )
			{
				MyContent pc = (MyContent) contents[i];
				if ( pc is MyImage )
				{
					MyImage mc = (MyImage) pc;
					Bitmap bshow = mc.bshow;
					// 點陣
					if ( bshow != null )
					{
						int w_pattern = bshow.Size.Width;
						int h_pattern = bshow.Size.Height;
						// 快取檔
						byte[] mpdf = null;
						if ( mc.CacheValid )
						{
							mpdf = CacheIn(mc.CacheFile("PDF_Data"));
						}
						// 有無快取
						if ( mpdf==null )
						{
							// new Bitmap
							// => background is white
							Bitmap fixed_bit = new Bitmap(w_pattern, h_pattern);
							// Painting the bitmap over white first gives transparent areas white
							// in the RGB stream; the mask, if any, hides them.
							Graphics fixed_g = Graphics.FromImage(fixed_bit);
							fixed_g.FillRectangle(Brushes.White, 0, 0, w_pattern, h_pattern);
							fixed_g.DrawImage(bshow, 0, 0);
							fixed_g.Dispose();
							// 像素
							int[] pattern = Imaging.GetPixels(fixed_bit);
							fixed_bit.Dispose();
							// 像素壓縮
							int pattern_len = w_pattern * h_pattern;
							PDF_Table table = new PDF_Table();
							PDF_Bits pdf = new PDF_Bits();
							int len = 0;
							int cur = 0;
							len = 9;
							cur = table.c_cc;
							pdf.Data(len, cur);
							string last = string.Empty;
							string any = string.Empty;
							int old = 0;
							for ( j=0 ; j<pattern_len ; j++ )
							{
								int pval = pattern[j];
								// Three bytes per pixel: shifts of 16, 8 and 0 take bits 23-16,
								// 15-8 and 7-0, dropping the top byte; 0xFF336699 gives 0x33,
								// 0x66, 0x99.
								for ( k=0 ; k<3 ; k++ )
								{
									byte b = (byte)((pval>>(24-(k+1)*8))&0xFF);
									string newc = new string((char)b, 1);
									any = last + newc;
									// Find in table
									int found;
									found = table.Find(any);
									if ( found==-1 )
									{
										// Not found
										found = b;
										last = newc;
										// => data
										cur = old;
										pdf.Data(len, cur);
										// => add table
										table.Add(any);
										if ( table.snum==1<<len )
										{
											if ( len==12 )
											{
												// reset
												cur = table.c_cc;
												pdf.Data(len, cur);
												table.Init();
												// => back to 9 bit string
												len = 9;
											}
											else
											{
												// => add one bit more
												len = len + 1;
											}
										}
									}
									else
									{
										last = any;
									}
									old = found;
								}
							}
							// => last data
							cur = old;
							pdf.Data(len, cur);
							// => eoi
							cur = table.c_eoi;
							pdf.Data(len, cur);

							mpdf = pdf.Get();
							if ( mc.CacheValid )
							{
								CacheOut(mc.CacheFile("PDF_Data"), mpdf);
							}
						}
						xrefs.Add(pos);
						pos += WriteString(fs, xrefs.Count.ToString()+" 0 obj\r\n<<\r\n");
						pos += WriteString(fs, "  /Type /XObject\r\n");
						pos += WriteString(fs, "  /Subtype /Image\r\n");
						pos += WriteString(fs, "  /Width "+w_pattern+"\r\n");
						pos += WriteString(fs, "  /Height "+h_pattern+"\r\n");
						pos += WriteString(fs, "  /BitsPerComponent 8\r\n");
						pos += WriteString(fs, "  /ColorSpace /DeviceRGB\r\n");
						pos += WriteString(fs, "  /Length "+mpdf.Length+"\r\n");
						pos += WriteString(fs, "  /Filter /LZWDecode\r\n");
						// A positive h_mask entry links this image to its mask object, x_image_m +
						// tmp.
						int tmp = (int) h_mask[i];
						if ( tmp>0 )
						{
							pos += WriteString(fs, "  /Mask "+(x_image_m+tmp)+" 0 R\r\n");
						}
						pos += WriteString(fs, ">>\r\nstream\r\n");
						fs.Write(mpdf, 0, mpdf.Length);
						pos += mpdf.Length;
						pos += WriteString(fs, "\r\nendstream\r\nendobj\r\n");
						// => set reference
						h_data[i] = xrefs.Count-x_image_d;
						// Set whenever any image data object exists, which decides whether the
						// resources get an /XObject dictionary.
						use_mask = true;
					}
					else
					{
						// => no image
						h_data[i] = 0;
					}
				}
			}

			// 資源
			xrefs.Add(pos);
			// A single resource dictionary, shared by all pages through the page tree.
			x_resource = xrefs.Count;
			pos += WriteString(fs, xrefs.Count.ToString()+" 0 obj\r\n<<\r\n");
			// => 字型
			pos += WriteString(fs, "  /Font\r\n  <<\r\n");
			n = pdf_fonts.Count;
			for ( i=0 ; i<n ; i++ )
			{
				PDF_Font pdf_font = (PDF_Font) pdf_fonts[i];
				// x_font starts just before the first font object, so incrementing it gives font
				// i's object number; /F names follow pdf_fonts order, matching font_map.
				x_font++;
				pos += WriteString(fs, "    /F"+i+" "+x_font+" 0 R\r\n");
			}
			pos += WriteString(fs, "  >>\r\n");
			// => 遮罩
			if ( use_mask )
			{
				pos += WriteString(fs, "  /XObject\r\n  <<\r\n");
				n = contents.Count;
				for ( i=0 ; i<n ; i++ )
				{
					MyContent pc = (MyContent) contents[i];
					if ( pc is MyImage )
					{
						int tmp = (int) h_data[i];
						if ( tmp>0 )
						{
							// Names use the 0-based data index, so the content stream's /I(tmp-1)
							// Do finds object x_image_d + tmp.
							pos += WriteString(fs, "    /I"+(tmp-1)+" "+(x_image_d+tmp)+" 0 R\r\n");
						}
					}
				}
				pos += WriteString(fs, "  >>\r\n");
			}
			pos += WriteString(fs, ">>\r\nendobj\r\n");

			// ROOT
			xrefs.Add(pos);
			pos += WriteString(fs, xrefs.Count.ToString()+" 0 obj\r\n<<\r\n");
			pos += WriteString(fs, "  /Type /Catalog\r\n");
			// The page tree is written right after, so it takes the next object number.
			pos += WriteString(fs, "  /Pages "+(xrefs.Count+1)+" 0 R\r\n");
			pos += WriteString(fs, ">>\r\nendobj\r\n");

			// Pages
			x_root = xrefs.Count;
			// x_root, taken before this Add, is the catalog's number, used as the trailer's /Root.
			xrefs.Add(pos);
			pos += WriteString(fs, xrefs.Count.ToString()+" 0 obj\r\n<<\r\n");
			pos += WriteString(fs, "  /Type /Pages\r\n");
			pos += WriteString(fs, "  /Kids\r\n  [\r\n");
			for ( i=1 ; i<=state.page.total ; i++ )
			{
				// Each page writes a content stream and then a page object, so page i's object is
				// the tree number plus 2i; tree object 10 gives pages 12, 14 and so on.
				n = xrefs.Count + i*2;
				pos += WriteString(fs, "    "+n+" 0 R\r\n");
			}
			pos += WriteString(fs, "  ]\r\n");
			pos += WriteString(fs, "  /Count "+state.page.total+"\r\n");

			pos += WriteString(fs, "  /Resources "+x_resource+" 0 R\r\n");
			// Page size for the tree's MediaBox; a page whose own converted size differs gets its
			// own MediaBox below.
			int w_size = state.page.psize.Width*72/1440;
			int h_size = state.page.psize.Height*72/1440;
			pos += WriteString(fs, "  /MediaBox [ 0 0 "+w_size+" "+h_size+" ]\r\n");
			pos += WriteString(fs, ">>\r\nendobj\r\n");

			// 頁面
			x_pages = xrefs.Count;
			for ( i=1 ; i<=state.page.total ; i++ )
			{
				InfoPage pp = (InfoPage) state.page.list[i-1];
				Size sheet = Size.Empty;
				sheet.Width = pp.size.Width;
				sheet.Height = pp.size.Height;
				int w_sheet = sheet.Width*72/1440;
				int h_sheet = sheet.Height*72/1440;

				#region 頁面指令

				// Current stroke colour, fill colour and font as the stream has set them. They
				// start at PDF's default black so unchanged RG, rg and Tf operators are skipped;
				// old_text serves both text colour and polygon fill because both use the
				// nonstroking colour.
				Color old_line = Color.Black;
				Color old_text = Color.Black;
				int old_fonti = -1;
				int old_size = 0;
				string page_stream = string.Empty;

				// RenderByPage draws in four passes, k = 1..4, each taking only contents whose
				// type equals k, so lower types lie underneath. Otherwise one pass with k = 0
				// draws everything in list order.
				int transparent_black = 0;
				if ( pp.render == CanvasRenderMode.RenderByPage )
					transparent_black = 4;

				// 每一種東西
				k=Math.Sign(transparent_black);
				for ( ; k<=transparent_black ; k++ )
				{

				n = contents.Count;
				for ( j=0 ; j<n ; j++ )
				{
					MyContent pc = (MyContent) contents[j];
					if ( pc.page==i )
					{
						if ( k==0||k==pc.type )
						{
							if ( pc is MyImage )
							{
								MyImage mc = (MyImage) pc;
								Bitmap bshow = mc.bshow;
								int tmp = (int) h_data[j];
								// refer points to another content whose bitmap and data object are
								// reused, so a repeated image is written only once.
								int refer = mc.refer;
								if ( refer!=-1 )
								{
									bshow = ((MyImage)contents[refer]).bshow;
									tmp = (int) h_data[refer];
								}
								// 有資料
								if ( tmp>0 )
								{
									// 匯出的大小、位置
									int w_pic = mc.sdraw.Width*72/1440;
									int h_pic = mc.sdraw.Height*72/1440;
									int x_pic = mc.pdraw.X*72/1440;
									// PDF's origin is bottom-left, so y counts up from the sheet
									// bottom to the image's lower edge; sheet 792, converted top
									// 72 and height 100 give 620.
									int y_pic = h_sheet-mc.pdraw.Y*72/1440-h_pic;
									Rectangle range = GetImageArea(bshow, new Rectangle(x_pic, y_pic, w_pic, h_pic));
									// q and Q isolate the cm matrix, which scales the unit-square
									// image to range's size and moves it to range's corner.
									page_stream += "q\r\n"+
										"  "+range.Width+" 0 0 "+range.Height+" "+range.X+" "+range.Y+" cm\r\n"+
										"  /I"+(tmp-1)+" Do\r\n"+
										"Q\r\n";
								}
							}
							if ( pc is MyPoly )
							{
								MyPoly mc = (MyPoly) pc;
								if ( mc.d_line && old_line!=mc.c_line )
								{
									old_line = mc.c_line;
									page_stream += " "+
										ToReal(((decimal)old_line.R/(decimal)255), 2)+" "+
										ToReal(((decimal)old_line.G/(decimal)255), 2)+" "+
										ToReal(((decimal)old_line.B/(decimal)255), 2)+
										" RG";
								}
								if ( mc.d_fill && old_text!=mc.c_fill )
								{
									old_text = mc.c_fill;
									page_stream += " "+
										ToReal(((decimal)old_text.R/(decimal)255), 2)+" "+
										ToReal(((decimal)old_text.G/(decimal)255), 2)+" "+
										ToReal(((decimal)old_text.B/(decimal)255), 2)+
										" rg";
								}
								// Widths under one point, including zero, are raised to one.
								int wide = mc.wide*72/1440;
								if ( wide<1 ) wide = 1;
								page_stream += " "+ToReal(wide, 1)+" w";
								int len_point = mc.points.Length;
								for ( m=0 ; m<len_point ; m++ )
								{
									int x_point = mc.points[m].X*72/1440;
									int y_point = h_sheet-mc.points[m].Y*72/1440;
									if ( m==0 )
									{
										page_stream += " "+x_point+" "+y_point+" m";
									}
									else
									{
										page_stream += " "+x_point+" "+y_point+" l";
									}
								}
								// h closes the outline; B fills and strokes, f only fills, S only
								// strokes.
								page_stream += " h";
								if ( mc.d_fill )
								{
									if ( mc.d_line )
									{
										page_stream += " B";
									}
									else
									{
										page_stream += " f";
									}
								}
								else
								{
									if ( mc.d_line )
									{
										page_stream += " S";
									}
								}
								page_stream += "\r\n";
							}
							if ( pc is MyLine )
							{
								MyLine mc = (MyLine) pc;
								if ( old_line!=mc.c_line )
								{
									old_line = mc.c_line;
									page_stream += " "+
										ToReal(((decimal)old_line.R/(decimal)255), 2)+" "+
										ToReal(((decimal)old_line.G/(decimal)255), 2)+" "+
										ToReal(((decimal)old_line.B/(decimal)255), 2)+
										" RG";
								}
								int x_a = mc.a.X*72/1440;
								int y_a = h_sheet-mc.a.Y*72/1440;
								int x_b = mc.b.X*72/1440;
								int y_b = h_sheet-mc.b.Y*72/1440;
								int wide = mc.wide*72/1440;
								if ( wide<1 ) wide = 1;
								page_stream += " "+
									ToReal(wide, 1)+" w "+
									x_a+" "+y_a+" m "+
									x_b+" "+y_b+" l "+
									"S\r\n";
							}
							if ( pc is MyWord )
							{
								MyWord mc = (MyWord) pc;
								// 文字
								page_stream += "BT\r\n";
								if ( old_text!=mc.c_text )
								{
									old_text = mc.c_text;
									page_stream += " "+
										ToReal(((decimal)old_text.R/(decimal)255), 2)+" "+
										ToReal(((decimal)old_text.G/(decimal)255), 2)+" "+
										ToReal(((decimal)old_text.B/(decimal)255), 2)+
										" rg";
								}
								if ( old_fonti!=mc.fnum )
								{
									old_fonti = mc.fnum;
									MyFont mpfont = (MyFont) fonts[old_fonti];
									old_size = mpfont.size;
									if ( mpfont.super || mpfont.sub )
									{
										// Superscript and subscript use 60% of the size,
										// truncated, so 10 becomes 6.
										old_size = (int)((decimal)old_size*0.60M);
									}
									page_stream += " /F"+(int)font_map[old_fonti]+" "+ToReal(old_size, 2)+" Tf";
								}
								string text = mc.text;
								// Backslashes are doubled first so the escapes added for
								// parentheses are not doubled again.
								text = text.Replace("\\", "\\\\");
								text = text.Replace("(", "\\(");
								text = text.Replace(")", "\\)");

								// normal text
								for ( m=text.Length ; m>0 ; m-- )
								{
									// The loop walks backward so that replacing a character with a
									// longer or empty escape does not shift positions still to be
									// checked; afterwards text holds only characters below 128.
									int ch = (int)text[m-1];
									if ( ch>127 )
									{
										string codeok = string.Empty;
										int mycode = ch;
										if ( mycode==0x2022 ) ch = 0x95;
										// Codes below 0x100 become a three-digit octal escape, so
										// 0x95 gives \225; higher codes are dropped from the text.
										if ( ch<0x100 ) codeok = "\\"+ToOctal(ch).PadLeft(3, '0');
										text = text.Substring(0, m-1) + codeok + text.Substring(m);
									}
								}
								int x_word = mc.pdraw.X*72/1440;
								// Td starts from the text origin, fresh inside each BT, so this is
								// an absolute position; the baseline sits old_size-1 points below
								// the top, so sheet 792, top 72 and size 12 give 709.
								int y_word = h_sheet-mc.pdraw.Y*72/1440-(old_size-1);
								page_stream += " "+x_word+" "+y_word+" Td ("+text+") Tj\r\n";
								page_stream += "ET\r\n";
								MyFont mf_word = (MyFont) fonts[mc.fnum];
								// 底線
								if ( mf_word.under )
								{
									// The underline runs 2 points under the baseline for the
									// word's converted width, 1 point thick, in the text colour
									// set as the stroke colour.
									int x_from = x_word;
									int y_from = y_word-2;
									int x_to = x_word+mc.sdraw.Width*72/1440;
									int y_to = y_word-2;
									int d_line = 1;
									if ( old_line!=mc.c_text )
									{
										old_line = mc.c_text;
										page_stream += " "+
											ToReal(((decimal)old_line.R/(decimal)255), 2)+" "+
											ToReal(((decimal)old_line.G/(decimal)255), 2)+" "+
											ToReal(((decimal)old_line.B/(decimal)255), 2)+
											" RG";
									}
									page_stream += " "+
										ToReal(d_line, 1)+" w "+
										x_from+" "+y_from+" m "+
										x_to+" "+y_to+" l "+
										"S\r\n";
								}
							}
						}
					}
				} // 元素 j

				} // 黑背景 k

				#endregion

				xrefs.Add(pos);
				pos += WriteString(fs, xrefs.Count.ToString()+" 0 obj\r\n");
				// /Length is page_stream's character count, and page_stream holds only ASCII
				// characters once the text escape loop has run.
				pos += WriteString(fs, "  << /Length "+page_stream.Length+" >>\r\n");
				pos += WriteString(fs, "stream\r\n"+page_stream+"\r\nendstream\r\n");
				pos += WriteString(fs, "endobj\r\n");

				xrefs.Add(pos);
				pos += WriteString(fs, xrefs.Count.ToString()+" 0 obj\r\n<<\r\n");
				pos += WriteString(fs, "  /Type /Page\r\n");
				pos += WriteString(fs, "  /Parent "+x_pages+" 0 R\r\n");
				// The content stream written just above is the previous object.
				n = xrefs.Count-1;
				pos += WriteString(fs, "  /Contents "+n+" 0 R\r\n");
				if ( w_sheet!=w_size || h_sheet!=h_size )
				{
					pos += WriteString(fs, "  /MediaBox [ 0 0 "+w_sheet+" "+h_sheet+" ]\r\n");
				}
				pos += WriteString(fs, ">>\r\nendobj\r\n");
			}

			// 交叉參考
			n = xrefs.Count;
			// startxref must point at the xref keyword, so its offset is kept before the table is
			// written.
			i = pos;
			string tmpi = i.ToString();
			// Entries cover object 0 plus the n written objects, and entry j is object j+1. Each
			// line is exactly 20 bytes: a 10-digit offset, space, 5-digit generation, space, flag
			// and CR LF.
			pos += WriteString(fs, "xref\r\n0 "+(n+1)+"\r\n");
			pos += WriteString(fs, "0000000000 65535 f"+"\r\n");
			for ( j=0 ; j<n ; j++ )
			{
				pos += WriteString(fs, ((int)xrefs[j]).ToString().PadLeft(10, '0')+" 00000 n\r\n");
			}
			// 參考
			pos += WriteString(fs, "trailer\r\n<<\r\n");
			pos += WriteString(fs, "  /Size "+(n+1)+"\r\n");
			pos += WriteString(fs, "  /Info "+x_info+" 0 R\r\n");
			pos += WriteString(fs, "  /Root "+x_root+" 0 R\r\n");
			pos += WriteString(fs, ">>\r\nstartxref\r\n"+tmpi+"\r\n");
			pos += WriteString(fs, "%%EOF\r\n");

			#region 完成
			fs.Close();
			#endregion 完成
		}
		#endregion

		#region PDF 功能
		/// <summary>
		/// Formats with exactly p decimals, a dot and no group separators: 1 with p 1 gives 1.0,
		/// and 1234 gives 1234.0.
		/// </summary>
		private string ToReal(int n, int p)
		{
			NumberFormatInfo old = (NumberFormatInfo) CultureInfo.InvariantCulture.NumberFormat.Clone();
			old.NumberGroupSizes = new int[]{};
			old.NumberDecimalDigits = p;
			return n.ToString("N", old);
		}
		/// <summary>
		/// Decimal version of the int overload with the same formatting; colour channels pass
		/// through here, so 51/255 = 0.2 with p 2 gives 0.20.
		/// </summary>
		private string ToReal(decimal n, int p)
		{
			NumberFormatInfo old = (NumberFormatInfo) CultureInfo.InvariantCulture.NumberFormat.Clone();
			old.NumberGroupSizes = new int[]{};
			old.NumberDecimalDigits = p;
			return n.ToString("N", old);
		}
		/// <summary>
		/// Builds base-8 digits by prepending each remainder: 149 gives 5, 2, 2, so 225; zero or
		/// negative input returns 0.
		/// </summary>
		private string ToOctal(int n)
		{
			string rel = string.Empty;
			for ( ; n>0 ; n/=8 )
			{
				rel = n%8 + rel;
			}
			if ( rel.Length==0 ) rel = "0";
			return rel;
		}
		#endregion
	}
}
