/*
 * Records the content of a multi-page document (images, polygons, lines, text words and macros) as
 * an ordered contents list, while state tracks the layout: page, column, cursor, margins, indents,
 * paragraph and font settings and colors. Setters that change layout geometry call
 * state.ResolveHome, and calls that move the flow first flush pending justification with
 * TextJustify(true). The constructor lists the installed printers, builds the collections and
 * calls Reset, which sets up the device, clears every collection and places the cursor on the
 * first page. Text words may hold <key,arg> macros resolved through the dictionary, and references
 * still unresolved are completed when DictSet later supplies their key. MyCRC and MyMD5Hash digest
 * the contents, the signature captures and the signature dates, in that order.
 */
using System;
using System.IO;
using System.Collections;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;

/// <summary>
/// Reset selects RenderByGroup as the default mode.
/// </summary>
public enum CanvasRenderMode
{
	RenderByPage,
	RenderByGroup,
	RenderByCanvas
}

/// <summary>
/// Reset selects UpperLeft as the default position.
/// </summary>
public enum CanvasPrintPos
{
	UpperLeft,
	LowerLeft,
	UpperCenter, UpperRight, CenterLeft, CenterCenter, CenterRight, LowerCenter, LowerRight
}

namespace Library
{
	public partial class Canvas
	{
		private string r_path;  //resource path (INSIDE LIBRARY)
		/// <summary>
		/// Stays null when no printer is installed or when listing the printers throws.
		/// </summary>
		private string[] print; //list of local printers
		private string def;     //name of default printer

		/// <summary>
		/// LoadFont returns an index into this list, which Measure uses as fonts[font] to get the
		/// MyFont.
		/// </summary>
		System.Collections.ArrayList	fonts;
		/// <summary>
		/// Drawing items in the order they were added; the insert option of PutPolygon and PutLine
		/// depends on where MyImage entries sit in this order.
		/// </summary>
		System.Collections.ArrayList	contents;
		System.Collections.ArrayList	sigcaps;
		System.Collections.ArrayList	sigdates;
		/// <summary>
		/// Keyed by the uppercased definition key, so lookups are case-insensitive.
		/// </summary>
		System.Collections.Hashtable	dictionary;
		/// <summary>
		/// MyRef entries waiting for a definition; DictSet resolves and removes them, and DictClear
		/// drops them.
		/// </summary>
		System.Collections.ArrayList	unresolved;
		System.Collections.Hashtable	bookmarks;
		System.Collections.Hashtable	colormarks;
		TheDevice						device;
		TheState						state;
		System.Collections.Stack		stack;

		public CallbackCanvasOnNewPage	OnNewPage;
		public CallbackCanvasDraw		PagePre;
		public CallbackCanvasDraw		PagePost;
		public CallbackCanvasCancel		Cancel;
		public Object					Tag;

		//other members
		private CanvasPrintPos print_pos;
		private int page_mark_base;
		/// <summary>
		/// Punctuation spacing counts; the setters keep them at 1 or more, and Reset gives commas
		/// and semicolons 1 and the rest 2.
		/// </summary>
		private int space_comma;
		private int space_period;
		private int space_exclamation;
		private int space_question;
		private int space_colon;
		private int space_semicolon;
		private string c_dir;
		private bool p_win;
		private string i_type;
		public bool SigLock;
		private bool can_custom;
		private string custom_key;

		//constructor
		public Canvas()
		{
			Tag = null;

			//set new resource path (INSIDE LIBRARY)
			AssemblyInfo me = new AssemblyInfo();
			r_path = me.RPath;

			//find out installed printers
			print = null;
			def = string.Empty;
			// The names are joined with tabs and then split, so print ends up as an array only
			// when at least one printer was found.
			try
			{
				string list = string.Empty;
				foreach (string printer in PrinterSettings.InstalledPrinters)
				{
					if (list.Length > 0) list += '\t';
					list += printer;
				}
				if (list.Length > 0)
				{
					print = list.Split('\t');
					// The default printer name is read only when at least one printer exists;
					// otherwise def stays empty.
					def = new PrinterSettings().PrinterName;
				}
			}
			catch {/*eat it*/}

			//setup main instance
			device     = new TheDevice();
			fonts      = new System.Collections.ArrayList();
			contents   = new System.Collections.ArrayList();
			sigcaps    = new System.Collections.ArrayList();
			sigdates   = new System.Collections.ArrayList();
			dictionary = new System.Collections.Hashtable();
			unresolved = new System.Collections.ArrayList();
			bookmarks  = new System.Collections.Hashtable();
			colormarks = new System.Collections.Hashtable();
			state      = new TheState();
			stack      = new System.Collections.Stack();
			// Reset with no name gives an image-only device with an 8.5 by 11 inch page.
			Reset();
		}

		//destructor
		~Canvas()
		{
			// Reset also calls Free before clearing the collections.
			Free();
		}

		//properties
		public string RPath
		{
			get {return r_path;}
			set {r_path = value;}
		}

		public string[] Printers
		{
			get {return print;}
		}

		public string DefaultPrinter
		{
			get {return def;}
		}

		public string PrinterName
		{
			get {return device.name;}
		}

		public CanvasPrintPos PrintPos
		{
			get {return print_pos;}
			set {print_pos = value;}
		}

		public CanvasRenderMode RenderMode
		{
			get {return state.page.render;}
			set {state.page.render = value;}
		}

		public int PaperSizeWidth
		{
			get {return device.paper.size.Width;}
		}

		public int PaperSizeHeight
		{
			get {return device.paper.size.Height;}
		}

		public int PageSizeWidth
		{
			get {return state.page.psize.Width;}
		}

		public int PageSizeHeight
		{
			get {return state.page.psize.Height;}
		}

		/// <summary>
		/// With no pages counted yet, this returns the current page width; otherwise it returns the
		/// widest of pages 1 to total. For example, pages 12240 and 15840 wide give 15840.
		/// </summary>
		public int PageMaxWidth
		{
			get
			{
				int value = 0;
				int total = state.page.total;
				if (total == 0) value = state.page.psize.Width;
				else
				{
					for (int p = 0; p < total; p++)
					{
						Size s = state.page.GetSize(p + 1);
						value = Math.Max(value, s.Width);
					}
				}
				return value;
			}
		}

		/// <summary>
		/// Same rule as PageMaxWidth, applied to the heights.
		/// </summary>
		public int PageMaxHeight
		{
			get
			{
				int value = 0;
				int total = state.page.total;
				if (total == 0) value = state.page.psize.Height;
				else
				{
					for (int p = 0; p < total; p++)
					{
						Size s = state.page.GetSize(p + 1);
						value = Math.Max(value, s.Height);
					}
				}
				return value;
			}
		}

		public int PageTotal
		{
			get {return state.page.total;}
		}

		public int PageNumber
		{
			get {return state.page.number;}
			// Values below 1 throw. Pending justification is flushed and CustomStop runs before
			// the number changes, and HomePage then moves the cursor for the new page.
			set
			{
				int num = value;
				if (num < 1) throw new Exception("Library.Canvas - Invalid \"PageNumber\"");
				TextJustify(true);
				CustomStop();
				state.page.number = num;
				HomePage();
			}
		}

		public int PageMarkBase
		{
			get {return page_mark_base;}
			set {page_mark_base = value;}
		}

		public int ColumnTotal
		{
			get {return state.column.total;}
			// Rejects values below 1, and resets the column state before it applies the new total.
			set
			{
				int total = value;
				if (total < 1) throw new Exception("Library.Canvas - Invalid \"ColumnTotal\"");
				state.column.Reset();
				state.column.total = value;
				state.ResolveHome();
			}
		}

		public int ColumnSpace
		{
			get {return state.column.space;}
			// Copies the new space into every existing InfoColumn so that the columns already
			// built agree with the new setting.
			set
			{
				int space = value;
				if (space < 0) throw new Exception("Library.Canvas - Invalid \"ColumnSpace\"");
				state.column.space = value;
				int total = state.column.list.Count;
				if (total > 0)
				{
					for (int p = 0; p < total; p++)
					{
						((InfoColumn)(state.column.list[p])).space = value;
					}
				}
				state.ResolveHome();
			}
		}

		public int ColumnNumber
		{
			get {return state.column.number;}
			set
			{
				int num = value;
				if (num < 1) throw new Exception("Library.Canvas - Invalid \"ColumnNumber\"");
				TextJustify(true);
				state.column.number = value;
				HomeColumn();
			}
		}

		public Rectangle ColumnArea
		{
			get {return state.GetArea(state.page.number, state.column.number);}
		}

		public int CursorX
		{
			get {return state.cursor.pdraw.X;}
			// Setting X clears home to 0.
			set
			{
				TextJustify(true);
				state.cursor.pdraw.X = value;
				state.cursor.home = 0;
			}
		}

		public int CursorY
		{
			get {return state.cursor.pdraw.Y;}
			// Setting Y keeps only the lowest bit of home, so a home of 3 becomes 1 and a home of
			// 2 becomes 0.
			set
			{
				TextJustify(true);
				state.cursor.pdraw.Y = value;
				state.cursor.home &= 1;
			}
		}

		public int CursorHome
		{
			get {return state.cursor.home;}
		}

		public int MarginTop
		{
			get {return state.margin.top;}
			set
			{
				state.margin.top = value;
				state.ResolveHome();
			}
		}

		public int MarginBottom
		{
			get {return state.margin.bottom;}
			set
			{
				state.margin.bottom = value;
				state.ResolveHome();
			}
		}

		public int MarginLeft
		{
			get {return state.margin.left;}
			set
			{
				state.margin.left = value;
				state.ResolveHome();
			}
		}

		public int MarginRight
		{
			get {return state.margin.right;}
			set
			{
				state.margin.right = value;
				state.ResolveHome();
			}
		}

		public int MarginIndent
		{
			get {return state.para.ifirst;}
			// Clears the left and right indents and sets only the first-line indent, which is also
			// what the getter returns.
			set
			{
				state.para.ileft  = 0;
				state.para.iright = 0;
				state.para.ifirst = value;
				state.ResolveHome();
			}
		}

		public int IndentLeft
		{
			get {return state.para.ileft;}
			set
			{
				state.para.ileft = value;
				state.ResolveHome();
			}
		}

		public int IndentRight
		{
			get {return state.para.iright;}
			set
			{
				state.para.iright = value;
				state.ResolveHome();
			}
		}

		public int IndentFirst
		{
			get {return state.para.ifirst;}
			set
			{
				state.para.ifirst = value;
				state.ResolveHome();
			}
		}

		public int Justify
		{
			get {return state.para.justify;}
			set
			{
				// Accepts only the values 0 to 3; any other value throws and leaves the current
				// setting unchanged.
				int j = value;
				switch (j)
				{
					case 0: case 1: case 2: case 3:
						state.para.justify = j;
						break;
					default:
						throw new Exception("Library.Canvas - Invalid \"Justify\"");
				}
			}
		}

		public decimal LineSpacing
		{
			get {return state.para.spacing;}
			set
			{
				state.para.spacing = value;
			}
		}

		public int SpaceAfterComma
		{
			get {return space_comma;}
			set
			{
				// A zero or negative value is stored as 1.
				space_comma = Math.Max(1, value);
			}
		}

		public int SpaceAfterPeriod
		{
			get {return space_period;}
			set
			{
				space_period = Math.Max(1, value);
			}
		}

		public int SpaceAfterExclamation
		{
			get {return space_exclamation;}
			set
			{
				space_exclamation = Math.Max(1, value);
			}
		}

		public int SpaceAfterQuestion
		{
			get {return space_question;}
			set
			{
				space_question = Math.Max(1, value);
			}
		}

		public int SpaceAfterColon
		{
			get {return space_colon;}
			set
			{
				space_colon = Math.Max(1, value);
			}
		}

		public int SpaceAfterSemicolon
		{
			get {return space_semicolon;}
			set
			{
				space_semicolon = Math.Max(1, value);
			}
		}

		public string FontName
		{
			get {return state.font.name;}
			set {state.font.name = value;}
		}

		public int FontSize
		{
			get {return state.font.size;}
			set
			{
				int size = value;
				// Clamps the size to the range 4 to 72, so 100 is stored as 72 and 2 as 4.
				if (size <  4) size =  4; //limit low size
				if (size > 72) size = 72; //limit high size
				state.font.size = size;
			}
		}

		public bool FontBold
		{
			get {return state.font.bold;}
			set {state.font.bold = value;}
		}

		public bool FontUnder
		{
			get {return state.font.under;}
			set {state.font.under = value;}
		}

		public bool FontItalic
		{
			get {return state.font.italic;}
			set {state.font.italic = value;}
		}

		public bool FontSuper
		{
			get {return state.font.super;}
			// Turning superscript on clears subscript, while turning it off leaves subscript as it
			// was.
			set
			{
				state.font.super = value;
				if (value) state.font.sub = false;
			}
		}

		public bool FontSub
		{
			get {return state.font.sub;}
			// Turning subscript on clears superscript.
			set
			{
				state.font.sub = value;
				if (value) state.font.super = false;
			}
		}

		public int DrawResolution
		{
			get {return device.ppi;}
			set
			{
				// Clamps to the range 48 to 192; Reset sets it back to 96.
				int pres = value;
				if (pres <  48) pres =  48;
				if (pres > 192) pres = 192;
				device.ppi = pres;
			}
		}

		public System.Drawing.Color ColorOfText
		{
			get {return state.color.c_text;}
			set {state.color.c_text = value;}
		}

		public System.Drawing.Color ColorOfLine
		{
			get {return state.color.c_line;}
			set {state.color.c_line = value;}
		}

		public System.Drawing.Color ColorOfFill
		{
			get {return state.color.c_fill;}
			set {state.color.c_fill = value;}
		}

		public string CacheDirectory
		{
			get {return c_dir;}
			set {c_dir = value.Trim();}
		}

		public bool PrintWindow
		{
			get {return p_win;}
			set {p_win = value;}
		}

		public string ImageType
		{
			get {return i_type;}
			set
			{
				// The value is trimmed and uppercased before the check, so " png " is stored as
				// "PNG"; any other type throws.
				string val = value.Trim().ToUpper();
				switch (val)
				{
					case "BMP":  case "TIFF": case "PNG":
					case "GIF":  case "JPEG":
						i_type = val;
						break;
					default:
						throw new Exception("Library.Canvas - Invalid \"ImageType\"");
				}
			}
		}

		public long MyCRC
		{
			get
			{
				int i;
				// Each item's 64-bit CRC is packed into a buffer at 8 bytes per item, in the order
				// contents, sigcaps, sigdates, and CRC32 runs over that buffer. For example, 3
				// contents and 1 sigcap give 32 bytes; moving any item changes the result.
				int szold = (contents.Count + sigcaps.Count + sigdates.Count) * 8;
				byte[] bold = new byte[szold]; //8 byte CRC
				int indx = 0;
				for (i = 0; i < contents.Count; i++)
				{
					ByteStream.PutInt64(bold, ref indx, ((MyContent)contents[i]).MyCRC);
				}
				for (i = 0; i < sigcaps.Count; i++)
				{
					ByteStream.PutInt64(bold, ref indx, ((MySigCap)sigcaps[i]).MyCRC);
				}
				for (i = 0; i < sigdates.Count; i++)
				{
					ByteStream.PutInt64(bold, ref indx, ((MySigDate)sigdates[i]).MyCRC);
				}
				CRC32 ncrc = new CRC32();
				ncrc.Start();
				ncrc.DoData(bold, szold);
				ncrc.Stop();
				return ncrc.CRC;
			}
		}

		public byte[] MyMD5Hash
		{
			get
			{
				int i;
				// Each item's 16-byte hash is copied in the same order as MyCRC, and MD5 of the
				// joined buffer gives a 16-byte result; 2 contents and 1 sigdate hash 48 bytes.
				int szold = (contents.Count + sigcaps.Count + sigdates.Count) * 16;
				byte[] bold = new byte[szold]; //16 byte hash each
				int indx = 0;
				for (i = 0; i < contents.Count; i++)
				{
					ByteStream.PutFile(bold, ref indx, 16, ((MyContent)contents[i]).MyMD5Hash);
				}
				for (i = 0; i < sigcaps.Count; i++)
				{
					ByteStream.PutFile(bold, ref indx, 16, ((MySigCap)sigcaps[i]).MyMD5Hash);
				}
				for (i = 0; i < sigdates.Count; i++)
				{
					ByteStream.PutFile(bold, ref indx, 16, ((MySigDate)sigdates[i]).MyMD5Hash);
				}
				return new MD5CryptoServiceProvider().ComputeHash(bold);
			}
		}

		public bool IsSigned
		{
			get
			{
				// True when every non-system capture is signed; system captures are ignored, and
				// no captures at all gives true.
				bool hsigned = true;  //assume signed
				foreach (MySigCap sigcap in sigcaps)
				{
					if (!(sigcap.system) && !(sigcap.signed))
					{
						hsigned = false; //something is not signed
						break;
					}
				}
				return hsigned;
			}
		}

		public bool IsClean
		{
			get
			{
				// True when no non-system capture is signed; with no non-system captures, both
				// IsSigned and IsClean are true.
				bool hsigned = true;  //assume clean
				foreach (MySigCap sigcap in sigcaps)
				{
					if (!(sigcap.system) && (sigcap.signed))
					{
						hsigned = false; //something is signed
						break;
					}
				}
				return hsigned;
			}
		}

		public bool CanCustom
		{
			get {return can_custom;}
			set {can_custom = value;}
		}

		//general methods
		public bool Status()
		{
			return Status(device.name);
		}

		/// <summary>
		/// An empty name, the image-only device, always reports true; otherwise the result is the
		/// negated Printer.StatusError for that name.
		/// </summary>
		public bool Status(string name)
		{
			bool good = true;
			if (name.Length > 0) good = !Printer.StatusError(name);
			return good;
		}

		public void Reset()
		{
			string name = string.Empty;
			Reset(name);
		}

		public void Reset(string name)
		{
			// The sizes are in twips (1440 per inch): 17*72*10 is 12240, or 8.5 inches, and
			// 11*72*20 is 15840, or 11 inches.
			int wide = 17 * 72 * 10;
			int high = 11 * 72 * 20;
			Reset(name, wide, high);
		}

		public void Reset(string name, Size psize)
		{
			Reset(name, psize.Width, psize.Height);
		}

		public void Reset(string name, int x, int y)
		{
			// Checks that each side is from 1440 to 34560 twips, i.e. 1 to 24 inches, before
			// anything else changes, so a bad size leaves the canvas as it was.
			if ((x < 72*20) || (x > 1728*20) ||
				(y < 72*20) || (y > 1728*20))
			{
				throw new Exception("Library.Canvas - Page size dimensions must be from 1 to 24 inches");
			}
			// An empty name sets up an image-only device whose paper takes the requested size at
			// 96 ppi.
			if (name.Length == 0)
			{
				//setup default device
				device.name           = string.Empty;           //image only
				device.paper.size.Width    = x;
				device.paper.size.Height   = y;
				device.paper.ppi.Width = 96;  //use default
				device.paper.ppi.Height= 96;  //use default
			}
			else
			{
				//check for valid printer
				PrinterSettings ps = new PrinterSettings();
				ps.PrinterName = name;
				// An invalid printer throws before any device field, callback or collection is
				// changed.
				if (ps.IsValid)
				{
					//setup named device
					device.name = ps.PrinterName; //save actual name
					// PaperSize is given in hundredths of an inch and is converted to twips here,
					// so 850 becomes 12240.
					device.paper.size.Width  = ps.DefaultPageSettings.PaperSize.Width  * 1440 / 100;
					device.paper.size.Height = ps.DefaultPageSettings.PaperSize.Height * 1440 / 100;
					// A resolution given in dots per inch is used as it is (Mono has no measurement
					// graphics); a named quality (Draft, High...), which .NET gives as a negative
					// number, is measured.
					PrinterResolution res = ps.DefaultPageSettings.PrinterResolution;
					if (res.X > 0)
					{
						device.paper.ppi.Width  = res.X;
						device.paper.ppi.Height = res.Y;
					}
					else
					{
						Graphics g = ps.CreateMeasurementGraphics();
						g.PageUnit = GraphicsUnit.Pixel;
						device.paper.ppi.Width  = (int)(g.DpiX);
						device.paper.ppi.Height = (int)(g.DpiY);
						g.Dispose();
					}
				}
				else
				{
					//fail
					throw new Exception("Library.Canvas - Invalid printer name");
				}
			}
			// The drawing resolution returns to 96 on every Reset, whatever the device.
			device.ppi = 96;

			//free custom callbacks
			OnNewPage = null;
			PagePre   = null;
			PagePost  = null;
			Cancel    = null;

			//free existing
			Free();

			//reset data structures
			stack.Clear();
			fonts.Clear();
			contents.Clear();
			sigcaps.Clear();
			sigdates.Clear();
			dictionary.Clear();
			unresolved.Clear();
			bookmarks.Clear();
			colormarks.Clear();

			//reset state machine
			state.Reset();
			state.page.psize.Width  = x;
			state.page.psize.Height = y;
			state.page.render       = CanvasRenderMode.RenderByGroup;
			state.page.number++;
			page_mark_base          = 0;
			print_pos               = CanvasPrintPos.UpperLeft;
			HomePage();

			//text spacing following punctuation
			space_comma       = 1;
			space_period      = 2;
			space_exclamation = 2;
			space_question    = 2;
			space_colon       = 2;
			space_semicolon   = 1;
			c_dir             = string.Empty; //none by default
			p_win             = true;         //yes by default
			i_type            = "BMP";        //default

			//signatures
			SigLock           = false;

			//custom signatures
			can_custom = false;
			custom_key = string.Empty;
		}

		//dictionary methods
		public void DictClear()
		{
			// Pending references are dropped as well, so no later DictSet will resolve them.
			dictionary.Clear();
			unresolved.Clear();
		}

		public void DictSet(string key, string text)
		{
			Hashtable table = new Hashtable();
			DictSet(key, text, table);
		}

		/// <summary>
		/// Stores the definition under its uppercased key, replacing any earlier one, then resolves
		/// every pending reference whose key matches regardless of case.
		/// </summary>
		public void DictSet(string key, string text, Hashtable table)
		{
			MyDef newdef = new MyDef(key, text, table);
			dictionary[key.ToUpper()] = newdef;
			//resolve pending references, last to first
			for (int i = unresolved.Count; i > 0; i--)
			{
				int indx = i - 1;
				MyRef oldref = (MyRef)unresolved[indx];
				if (String.Compare(key, oldref.key, true) == 0)
				{
					oldref.Resolve(newdef);
					unresolved.RemoveAt(indx);
				}
			}
		}

		//flow methods
		public void NewParagraph()
		{
			// The value returned when the pending line is justified is passed on to NextParagraph.
			int adjust = TextJustify(true);
			NextParagraph(adjust);
		}

		public void NewColumn()
		{
			TextJustify(true);
			NextColumn();
		}

		public void NewPage()
		{
			TextJustify(true);
			NextPage();
		}

		public Size Measure(string text)
		{
			// The 1 by 1 bitmap exists only to provide a Graphics object for measuring.
			Bitmap back = new Bitmap(1, 1);
			Graphics show = Graphics.FromImage(back);

			string line = string.Empty;
			// Split with no arguments splits on whitespace; runs of whitespace yield empty words,
			// which the length check skips.
			string[] word = text.Split();
			int count = word.Length;
			if (count > 0)
			{
				for (int i = 0; i < count; i++)
				{
					string data = word[i];
					int last = data.Length;
					if (last > 0)
					{
						last--;
						// Command words wrapped in braces are left out of the measurement; PutText
						// runs them instead.
						if (data[0] != '{' || data[last] != '}')
						{
							//handle macro syntax
							if (data[0] == '<' && data[last] == '>')
							{
								last--;
								string[] parts = data.Substring(1, last).Split(',');
								data = string.Empty;
								if (parts.Length == 2)
								{
									object found = dictionary[parts[0].ToUpper()];
									if (found is MyDef) data = ((MyDef)found).Resolve(parts[1]);
									else                data = parts[1];
								}
							}
							if (data.Length > 0)
							{
								if (line.Length > 0)
								{
									char end = line[line.Length - 1];
									// Unlike the configurable punctuation spacing, this line
									// always adds two spaces after '.' or ':' and one space
									// elsewhere.
									if (end == '.' || end == ':') line += "  ";
									else                          line += " ";
								}
								line += data;
							}
						}
					}
				}
			}
			// Underscores are measured as spaces, and this happens only after the words have been
			// joined.
			line = line.Replace('_', ' ');
			// The current font settings are loaded, and the size is computed with the paper's
			// vertical ppi.
			int font = LoadFont(state.font.name, state.font.size,
					state.font.bold, state.font.under, state.font.italic,
					state.font.super, state.font.sub);
			MyFont info = (MyFont)fonts[font];
			Size size = TextSize(line, info, device.paper.ppi.Height, show);
			show.Dispose();
			back.Dispose();
			return size;
		}

		//image methods
		public void PutImage(Point pdraw, Size sdraw, string fname, bool cache)
		{
			PutImage(pdraw.X, pdraw.Y, sdraw.Width, sdraw.Height, fname, cache);
		}

		public void PutImage(Point pdraw, Size sdraw, Bitmap bshow, bool cache)
		{
			PutImage(pdraw.X, pdraw.Y, sdraw.Width, sdraw.Height, bshow, cache);
		}

		public void PutImage(int px, int py, int sx, int sy, string fname, bool cache)
		{
			Bitmap nb;
			// A missing file is replaced by a light gray box with the file name centered in it,
			// sized by converting twips to 96 ppi pixels; 1440 twips gives 96 px.
			if (!System.IO.File.Exists(fname)) //not found
			{
				//generate placeholder
				int dx, dy;
				string word;
				Font font;
				Size size;
				dx = sx * 96 / 1440;
				dy = sy * 96 / 1440;
				// A zero size, the natural size, has no picture to take it from: an inch is used.
				if (dx == 0) dx = 96;
				if (dy == 0) dy = 96;
				nb = new Bitmap(dx, dy);
				Graphics g = Graphics.FromImage(nb);
				//fill with light gray
				g.FillRectangle(Brushes.LightGray, 0, 0, dx, dy);
				g.DrawRectangle(Pens.DarkGray, 0, 0, dx, dy);
				//generate text that's centered
				word = fname;
				font = new Font("Microsoft Sans Serif", 12, FontStyle.Regular, GraphicsUnit.Pixel);
				size = g.MeasureString(word, font).ToSize();
				int nx, ny;
				// A name wider than the box gives a negative offset, and the text overflows past
				// the edges.
				nx = (dx - size.Width)  / 2;
				ny = (dy - size.Height) / 2;
				g.DrawString(word, font, Brushes.Black, (float)nx, (float)ny);
				font.Dispose();
				g.Dispose();

				//draw it
				PutImage(px, py, sx, sy, nb, cache);
			}
			else //found, load and draw it
			{
				nb = Picture.SafeLoad(fname);
				PutImage(px, py, sx, sy, nb, cache);
			}
		}

		public void PutImage(int px, int py,
							int sx, int sy, Bitmap bshow, bool cache)
		{
			MyImage newimage = new MyImage();
			int i, count;

			newimage.page = state.page.number;
			// A coordinate of 0 means the cursor's coordinate, so an exact 0 position cannot be
			// requested here.
			if (px == 0) newimage.pdraw.X = state.cursor.pdraw.X;
			else         newimage.pdraw.X = px;
			if (py == 0) newimage.pdraw.Y = state.cursor.pdraw.Y;
			else         newimage.pdraw.Y = py;

			bool autoimgx = (sx == 0);
			bool autoimgy = (sy == 0);
			// A size of 0 uses the bitmap's natural size, converted from 96 ppi pixels to twips;
			// 192 pixels gives 2880, or 2 inches.
			if (autoimgx) newimage.sdraw.Width = bshow.Width * 1440 / 96;
			else          newimage.sdraw.Width = sx;
			if (autoimgy) newimage.sdraw.Height = bshow.Height * 1440 / 96;
			else          newimage.sdraw.Height = sy;

			//when just created in memory, just use what you got at the tag
			long ncrc = 0;
			// An Int64 in the bitmap's Tag is used as its CRC and skips computing one.
			if (bshow.Tag is Int64)  ncrc = (long)bshow.Tag;
			else                     ncrc = Imaging.CRC32(bshow);

			//don't duplicate images
			if (ncrc != 0)
			{
				count = contents.Count;
				for (i = 0; i < count; i++)
				{
					MyContent scan = (MyContent)(contents[i]);
					bool zap = (scan is MyImage)
						? ((MyImage)(scan)).crc == ncrc
						: false;
					if (zap) newimage.refer = i;
				}
			}
			// Only an image that refers to nothing keeps its own crc, cache flag and bitmap; a
			// duplicate stores just the index of the earlier image.
			if (newimage.refer == -1) //can't refer to anything, must link actual data
			{
				newimage.crc   = ncrc;
				newimage.cache = cache;
				newimage.bshow = bshow;
			}

			Dirty(newimage.page, 2);
			contents.Add(newimage);
		}

		//shape methods
		public void PutPolygon(Point[] points, int wide, bool d_line, bool d_fill)
		{
			bool insert = false;
			PutPolygon(points, wide, d_line, d_fill, insert);
		}

		public void PutPolygon(Point[] points, int wide,
								bool d_line, bool d_fill, bool insert)
		{
			// Fewer than three points throws; a polygon with neither line nor fill is silently not
			// stored.
			if (points.Length < 3) throw new Exception("Library.Canvas - Invalid number of points");
			if (d_line || d_fill)
			{
				// The width is clamped to 1 to 360.
				if (wide < 1) wide = 1;
				if (wide > 360) wide = 360;
				MyPoly newpoly = new MyPoly();
				newpoly.page = state.page.number;
				// The caller's array is shared, so changing it afterwards also changes the stored
				// polygon.
				newpoly.points = points; //reference copy
				newpoly.wide = wide;
				newpoly.d_line = d_line;
				newpoly.d_fill = d_fill;
				// The colors are taken from the current state at call time, and later color
				// changes do not affect this polygon.
				newpoly.c_line = state.color.c_line;
				newpoly.c_fill = state.color.c_fill;
				if (newpoly.d_line) Dirty(newpoly.page, ColorTest(newpoly.c_line));
				if (newpoly.d_fill) Dirty(newpoly.page, ColorTest(newpoly.c_fill));
				//at top of page, not behind fixed graphic background images
				if (insert)
				{
					int index = contents.Count;
					for (; index > 0; index--)
					{
						if (contents[index-1] is MyImage) break;
					}
					contents.Insert(index, newpoly);
				}
				else contents.Add(newpoly);
			}
		}

		public void PutLine(Point a, Point b, int wide)
		{
			bool insert = false;
			PutLine(a, b, wide, insert);
		}

		public void PutLine(Point a, Point b, int wide, bool insert)
		{
			PutLine(a.X, a.Y, b.X, b.Y, wide, insert);
		}

		public void PutLine(int ax, int ay, int bx, int by, int wide)
		{
			bool insert = false;
			PutLine(ax, ay, bx, by, wide, insert);
		}

		public void PutLine(int ax, int ay,
							int bx, int by, int wide, bool insert)
		{
			// The width is clamped to 1 to 360, as for polygons.
			if (wide < 1)   wide = 1;
			if (wide > 360) wide = 360;
			MyLine newline = new MyLine();
			newline.page = state.page.number;
			newline.a.X = ax; newline.a.Y = ay;
			newline.b.X = bx; newline.b.Y = by;
			newline.wide = wide;
			newline.c_line = state.color.c_line;
			Dirty(newline.page, ColorTest(newline.c_line));
			//at top of page, not behind fixed graphic background images
			if (insert)
			{
				int index = contents.Count;
				for (; index > 0; index--)
				{
					if (contents[index-1] is MyImage) break;
				}
				contents.Insert(index, newline);
			}
			else contents.Add(newline);
		}

		//text methods
		public void PutText(string text)
		{
			PutText(text, false);
		}

		/// <summary>
		/// Processes the words in order: brace commands go to TextCommand, while other words are
		/// appended with a font that is loaded only when needed; join applies only to the first
		/// word actually appended.
		/// </summary>
		public void PutText(string text, bool join)
		{
			Bitmap back = new Bitmap(1, 1);
			Graphics show = Graphics.FromImage(back);

			int font = -1;
			string[] word = text.Split();
			int count = word.Length;
			if (count > 0)
			{
				for (int i = 0; i < count; i++)
				{
					string data = word[i];
					int last = data.Length;
					if (last > 0)
					{
						last--;
						if (data[0] == '{' && data[last] == '}')
						{
							last--;
							// At least one character is needed between the braces, so "{}" is
							// skipped; when a command returns true, the font is loaded again
							// before the next word.
							if (0 < last && TextCommand(data.Substring(1, last)))
								font = -1;
						}
						else
						{
							//on-screen word to actual device
							if (font == -1)
							{
								font = LoadFont(state.font.name, state.font.size,
										state.font.bold, state.font.under, state.font.italic,
										state.font.super, state.font.sub);
							}
							string keys = string.Empty;
							//handle macro syntax, can cost performance
							if (data[0] == '<' && data[last] == '>')
							{
								last--;
								string[] parts = data.Substring(1, last).Split(',');
								data = string.Empty;
								if (parts.Length == 2)
								{
									object found = dictionary[parts[0].ToUpper()];
									if (found is MyDef)
									{
										data = ((MyDef)found).Resolve(parts[1]);
									}
									else
									{
										data = parts[1]; //error path
										keys = parts[0];
									}
								}
							}
							// A word that resolves to empty is skipped and does not use up join,
							// which then carries to the next word.
							if (data.Length > 0) //don't miss anything
							{
								WordAppend(data, join, font, show, keys);
								join = false;
							}
						}
					}
				}
			}
			show.Dispose();
			back.Dispose();
		}

		//macro methods
		public void PutMacro(Point pdraw, Size sdraw, string fname)
		{
			PutMacro(pdraw.X, pdraw.Y, sdraw.Width, sdraw.Height, fname);
		}

		public void PutMacro(Point pdraw, Size sdraw, MacroList macro)
		{
			PutMacro(pdraw.X, pdraw.Y, sdraw.Width, sdraw.Height, macro);
		}

		public void PutMacro(int px, int py, int sx, int sy, string fname)
		{
			// An existing file is read as text into a MacroList; otherwise a placeholder is built
			// in a 1 by 1 space, with a light gray fill, a dark gray outline of width 0.01 and the
			// file name centered at size 0.1.
			if (System.IO.File.Exists(fname))
			{
				MacroList macro = new MacroList(TextFile.Read(fname));
				PutMacro(px, py, sx, sy, macro);
			}
			else //placeholder
			{
				MacroList nbits = new MacroList();
				RectangleF face = new RectangleF(0, 0, 1, 1);
				MacroPath draw1 = new MacroPath();
				draw1.TheColor = Color.LightGray;
				draw1.Path.AddRectangle(face);
				draw1.Fill = true;
				MacroPath draw2 = new MacroPath();
				draw2.TheColor = Color.DarkGray;
				draw2.Path.AddRectangle(face);
				draw2.Draw = true;
				draw2.Wide = 0.01f;
				nbits.Add(draw1);
				nbits.Add(draw2);
				MacroText drawp = new MacroText();
				drawp.TheColor = Color.Black;
				drawp.ThePoint = new PointF(0.5F, 0.5F);
				drawp.XAlign = MacroXAlign.Center;
				drawp.YAlign = MacroYAlign.Center;
				drawp.Text = fname;
				drawp.FName = "Microsoft Sans Serif";
				drawp.FSize = 0.1f;
				nbits.Add(drawp);
				PutMacro(px, py, sx, sy, nbits);
			}
		}
	}
}
