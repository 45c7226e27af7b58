/*
 * Interprets comma-separated layout commands and flows measured words into lines, columns and
 * pages of a Canvas. TextCommand parses one command and either changes the shared state (fonts,
 * margins, indents, colours, cursor, bookmarks) or hands off to the Put methods. WordAppend places
 * each word at the cursor, merging it into the previous word when possible and wrapping through
 * TextJustify, which positions a finished line. NextParagraph, NextColumn and NextPage move the
 * cursor and add pages as the text overflows. DoInsert and DoDelete keep the page numbers in
 * contents, sigcaps and sigdates in step with state.page, and DoDelete also discards fonts that no
 * remaining word or date uses.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Text;

namespace Library
{
	public partial class Canvas
	{
		/// <summary>
		/// Splits the command on commas with no quoting, so pt[0] is the command name, matched
		/// case-insensitively, and count is the number of parameters after it. Returns true only
		/// for the FONT* commands, telling the caller the current font must be rebuilt; an
		/// unrecognised name is ignored and returns false.
		/// </summary>
		bool TextCommand(string text)
		{
			bool bFont=false;
			string[] pt=text.Split(',');
			int count=pt.Length;
			if(count>0)
			{
				count--;
				if(String.Compare(pt[0],"IMAGE",true)==0)
				{
					// Seven fields are needed (name plus six), because pt[6] is read below; the
					// other commands check count the same way against the highest index they read.
					if(count<6)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"Image\" command");
					}
					else
					{
						// Coordinates go through Relative with the current cursor, while width and
						// height are plain integers.
						int px=Relative(pt[1],CursorX);
						int py=Relative(pt[2],CursorY);
						int width=String_Int(pt[3]);
						int height=String_Int(pt[4]);
						string filename=CanvasEscape.In(pt[5]);
						bool cache=String_Bool(pt[6]);
						PutImage(px,py,width,height,filename,cache);
					}
				}
				else if(String.Compare(pt[0],"POLYGON",true)==0)
				{
					if(count<4)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"Polygon\" command");
					}
					else
					{
						Point[] points;

						// Errors from ParsePoints and the three-point minimum are rethrown with
						// the command name added; errors from the later String_Int and String_Bool
						// calls are not wrapped.
						try
						{
							points=ParsePoints(pt[1]);
							if(points.Length<3)
							{
								throw new Exception("Library.Canvas - Invalid number of points");
							}
						}
						catch(Exception k)
						{
							throw new Exception(k.Message+" in \"Polygon\" command");
						}
						int width=String_Int(pt[2]);
						bool draw=String_Bool(pt[3]);
						bool fill=String_Bool(pt[4]);
						bool insert=false;
						// The fifth parameter is optional and defaults to false.
						if(count>4)
						{
							insert=String_Bool(pt[5]);
						}
						PutPolygon(points,width,draw,fill,insert);
					}
				}
				else if(String.Compare(pt[0],"LINE",true)==0)
				{
					if(count<5)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"Line\" command");
					}
					else
					{
						int px1=Relative(pt[1],CursorX);
						int py1=Relative(pt[2],CursorY);
						int px2=Relative(pt[3],CursorX);
						int py2=Relative(pt[4],CursorY);
						int width=String_Int(pt[5]);
						PutLine(px1,py1,px2,py2,width);
					}
				}
				else if(String.Compare(pt[0],"MACRO",true)==0)
				{
					if(count<5)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"Macro\" command");
					}
					else
					{
						int px=Relative(pt[1],CursorX);
						int py=Relative(pt[2],CursorY);
						int width=String_Int(pt[3]);
						int height=String_Int(pt[4]);
						string macro=CanvasEscape.In(pt[5]);
						PutMacro(px,py,width,height,macro);
					}
				}
				else if(String.Compare(pt[0],"SIGCAP",true)==0)
				{
					if(count<7)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"SigCap\" command");
					}
					else
					{
						int px=Relative(pt[1],CursorX);
						int py=Relative(pt[2],CursorY);
						int width=String_Int(pt[3]);
						int height=String_Int(pt[4]);
						string name=pt[5];
						bool system=String_Bool(pt[6]);
						bool certify=String_Bool(pt[7]);
						PutSigCap(px,py,width,height,name,system,certify);
					}
				}
				else if(String.Compare(pt[0],"SIGDATE",true)==0)
				{
					if(count<3)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"SigDate\" command");
					}
					else
					{
						string link=pt[1];
						string name=pt[2];
						string format=pt[3];
						PutSigDate(link,name,format);
					}
				}
				else if(String.Compare(pt[0],"BULLET",true)==0)
				{
					// Takes no parameters, so extra fields after BULLET are ignored.
					PutText("•");
				}
				else if(String.Compare(pt[0],"NEWPARAGRAPH",true)==0)
				{
					NewParagraph();
				}
				else if(String.Compare(pt[0],"NEWCOLUMN",true)==0)
				{
					NewColumn();
				}
				else if(String.Compare(pt[0],"NEWPAGE",true)==0)
				{
					NewPage();
				}
				else if(String.Compare(pt[0],"FONTNAME",true)==0)
				{
					if(count<1)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"FontName\" command");
					}
					else
					{
						FontName=CanvasEscape.In(pt[1]);
						bFont=true;
					}
				}
				else if(String.Compare(pt[0],"FONTSIZE",true)==0)
				{
					if(count<1)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"FontSize\" command");
					}
					else
					{
						FontSize=String_Int(pt[1]);
						bFont=true;
					}
				}
				else if(String.Compare(pt[0],"FONTBOLD",true)==0)
				{
					if(count<1)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"FontBold\" command");
					}
					else
					{
						FontBold=String_Bool(pt[1]);
						bFont=true;
					}
				}
				else if(String.Compare(pt[0],"FONTUNDER",true)==0)
				{
					if(count<1)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"FontUnder\" command");
					}
					else
					{
						FontUnder=String_Bool(pt[1]);
						bFont=true;
					}
				}
				else if(String.Compare(pt[0],"FONTITALIC",true)==0)
				{
					if(count<1)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"FontItalic\" command");
					}
					else
					{
						FontItalic=String_Bool(pt[1]);
						bFont=true;
					}
				}
				else if(String.Compare(pt[0],"FONTSUPER",true)==0)
				{
					if(count<1)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"FontSuper\" command");
					}
					else
					{
						FontSuper=String_Bool(pt[1]);
						bFont=true;
					}
				}
				else if(String.Compare(pt[0],"FONTSUB",true)==0)
				{
					if(count<1)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"FontSub\" command");
					}
					else
					{
						FontSub=String_Bool(pt[1]);
						bFont=true;
					}
				}
				else if(String.Compare(pt[0],"MARGINTOP",true)==0)
				{
					if(count<1)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"MarginTop\" command");
					}
					else
					{
						MarginTop=String_Int(pt[1]);
					}
				}
				else if(String.Compare(pt[0],"MARGINBOTTOM",true)==0)
				{
					if(count<1)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"MarginBottom\" command");
					}
					else
					{
						MarginBottom=String_Int(pt[1]);
					}
				}
				else if(String.Compare(pt[0],"MARGINLEFT",true)==0)
				{
					if(count<1)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"MarginLeft\" command");
					}
					else
					{
						MarginLeft=String_Int(pt[1]);
					}
				}
				else if(String.Compare(pt[0],"MARGINRIGHT",true)==0)
				{
					if(count<1)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"MarginRight\" command");
					}
					else
					{
						MarginRight=String_Int(pt[1]);
					}
				}
				else if(String.Compare(pt[0],"MARGININDENT",true)==0)
				{
					if(count<1)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"MarginIndent\" command");
					}
					else
					{
						MarginIndent=String_Int(pt[1]);
					}
				}
				else if(String.Compare(pt[0],"INDENTLEFT",true)==0)
				{
					if(count<1)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"IndentLeft\" command");
					}
					else
					{
						IndentLeft=String_Int(pt[1]);
					}
				}
				else if(String.Compare(pt[0],"INDENTRIGHT",true)==0)
				{
					if(count<1)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"IndentRight\" command");
					}
					else
					{
						IndentRight=String_Int(pt[1]);
					}
				}
				else if(String.Compare(pt[0],"INDENTFIRST",true)==0)
				{
					if(count<1)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"IndentFirst\" command");
					}
					else
					{
						IndentFirst=String_Int(pt[1]);
					}
				}
				else if(String.Compare(pt[0],"JUSTIFY",true)==0)
				{
					if(count<1)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"Justify\" command");
					}
					else
					{
						Justify=String_Int(pt[1]);
					}
				}
				else if(String.Compare(pt[0],"LINESPACING",true)==0)
				{
					if(count<1)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"LineSpacing\" command");
					}
					else
					{
						LineSpacing=String_Decimal(pt[1]);
					}
				}
				else if(String.Compare(pt[0],"CURSORMARK",true)==0)
				{
					if(count<1)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"CursorMark\" command");
					}
					else
					{
						string key=pt[1];
						// Saves the current cursor under the given name; a later CURSORX or
						// CURSORY with that name moves back to it.
						bookmarks[key]=new Point(CursorX,CursorY);
					}
				}
				else if(String.Compare(pt[0],"CURSORX",true)==0)
				{
					if(count<1)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"CursorX\" command");
					}
					else
					{
						// A numeric value goes through Relative; anything else is treated as a
						// bookmark name, and if the lookup gives no Point the cursor stays where
						// it was.
						if(ParamIsNumeric(pt[1]))
						{
							CursorX=Relative(pt[1],CursorX);
						}
						else
						{
							object test=bookmarks[pt[1]];
							if(test is Point)
							{
								CursorX=((Point)test).X;
							}
						}
					}
				}
				else if(String.Compare(pt[0],"CURSORY",true)==0)
				{
					if(count<1)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"CursorY\" command");
					}
					else
					{
						if(ParamIsNumeric(pt[1]))
						{
							CursorY=Relative(pt[1],CursorY);
						}
						else
						{
							object test=bookmarks[pt[1]];
							if(test is Point)
							{
								CursorY=((Point)test).Y;
							}
						}
					}
				}
				else if(String.Compare(pt[0],"SETPAGESIZE",true)==0)
				{
					if(count<2)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"SetPageSize\" command");
					}
					else
					{
						int width=String_Int(pt[1]);
						int height=String_Int(pt[2]);
						SetPageSize(new Size(width,height));
					}
				}
				else if(String.Compare(pt[0],"PAGENUMBER",true)==0)
				{
					if(count<1)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"PageNumber\" command");
					}
					else
					{
						// Relative is applied against the current page number, so the same
						// parameter rules as the cursor commands apply.
						PageNumber=Relative(pt[1],PageNumber);
					}
				}
				else if(String.Compare(pt[0],"COLUMNNUMBER",true)==0)
				{
					if(count<1)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"ColumnNumber\" command");
					}
					else
					{
						ColumnNumber=Relative(pt[1],ColumnNumber);
					}
				}
				else if(String.Compare(pt[0],"COLORMARK",true)==0)
				{
					if(count<2)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"ColorMark\" command");
					}
					else
					{
						Color test=System.Drawing.Color.Empty;
						// Only the three property names below are accepted, compared after
						// trimming and upper-casing; the chosen colour is stored under pt[2] for
						// COLOROFTEXT, COLOROFLINE or COLOROFFILL to restore.
						switch(pt[1].Trim().ToUpper())
						{
							case "COLOROFTEXT":
								test=ColorOfText;
								break;

							case "COLOROFLINE":
								test=ColorOfLine;
								break;

							case "COLOROFFILL":
								test=ColorOfFill;
								break;

							default:
								throw new Exception("Library.Canvas - Invalid property name in \"ColorMark\" command");
						}
						string key=pt[2];
						colormarks[key]=test;
					}
				}
				else if(String.Compare(pt[0],"COLOROFTEXT",true)==0)
				{
					// Exactly one parameter restores a colour saved by COLORMARK; two parameters
					// throw; three or more set an opaque RGB colour, e.g. "COLOROFTEXT,255,0,0"
					// gives full red with alpha 255.
					if(count==1)
					{
						object test=colormarks[pt[1]];
						if(test is Color)
						{
							ColorOfText=(Color)test;
						}
					}
					else if(count<3)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"ColorOfText\" command");
					}
					else
					{
						int r=String_Int(pt[1]);
						int g=String_Int(pt[2]);
						int b=String_Int(pt[3]);
						ColorOfText=Color.FromArgb(r,g,b);
					}
				}
				else if(String.Compare(pt[0],"COLOROFLINE",true)==0)
				{
					if(count==1)
					{
						object test=colormarks[pt[1]];
						if(test is Color)
						{
							ColorOfLine=(Color)test;
						}
					}
					else if(count<3)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"ColorOfLine\" command");
					}
					else
					{
						int r=String_Int(pt[1]);
						int g=String_Int(pt[2]);
						int b=String_Int(pt[3]);
						ColorOfLine=Color.FromArgb(r,g,b);
					}
				}
				else if(String.Compare(pt[0],"COLOROFFILL",true)==0)
				{
					if(count==1)
					{
						object test=colormarks[pt[1]];
						if(test is Color)
						{
							ColorOfFill=(Color)test;
						}
					}
					else if(count<3)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"ColorOfFill\" command");
					}
					else
					{
						int r=String_Int(pt[1]);
						int g=String_Int(pt[2]);
						int b=String_Int(pt[3]);
						ColorOfFill=Color.FromArgb(r,g,b);
					}
				}
				else if(String.Compare(pt[0],"DEPTH",true)==0)
				{
					if(count<1)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"Depth\" command");
					}
					else
					{
						int value=String_Int(pt[1]);
						Depth(value);
					}
				}
				else if(String.Compare(pt[0],"PAGEMARK",true)==0)
				{
					if(count<1)
					{
						throw new Exception("Library.Canvas - Missing parameter(s) in \"PageMark\" command");
					}
					else
					{
						PageMark(pt[1]);
					}
				}
			}
			return bFont;
		}

		/// <summary>
		/// Lays one word on the current line. The first word of a line only has the cursor clamped
		/// into the area. A later word gets a gap and is either merged into the previous word (same
		/// font and colour, not fully justified) or stored as a separate MyWord; a word that does
		/// not fit ends the line through TextJustify and starts a new one. A non-empty key records
		/// where the word lands in unresolved.
		/// </summary>
		void WordAppend(string text,bool join,int fnum,Graphics gtest,string key)
		{
			// Underscores become spaces, so a single command-directed word can carry embedded
			// spaces.
			string word=text.Replace('_',' ');
			MyFont font = (MyFont)fonts[fnum];
			Size another = TextSize(word, font, device.paper.ppi.Height, gtest);
			Rectangle area = state.GetArea(state.page.number, state.column.number);
			bool append = true;
			// An empty chain means this is the first word on the line; no wrap test is made for
			// it.
			if (state.chain.length == 0)
			{
				if (state.cursor.pdraw.X < area.Left)
				{
					state.cursor.pdraw.X = area.Left;
				}
				if (state.cursor.pdraw.X > area.Right)
				{
					// A cursor already past the right edge starts a new paragraph; otherwise a
					// cursor below the bottom margin starts a new column.
					NextParagraph(state.font.size);
				}
				else
				{
					if (state.cursor.pdraw.Y < state.margin.top)
					{
						state.cursor.pdraw.Y = state.margin.top;
					}
					if (state.cursor.pdraw.Y > area.Height - state.margin.bottom)
					{
						NextColumn();
					}
				}
			}
			else
			{
				bool wrap = false;
				MyWord mw = state.chain[state.chain.length - 1];
				int spaces;
				// Joined words and a word that is itself punctuation get no gap; otherwise the gap
				// count follows the last character of the previous word, e.g. a previous "end."
				// uses space_period spaces.
				if (join)
				{
					spaces = 0;
				}
				else if (word == "," || word == "." || word == "!" || word == "?" || word == ":" || word == ";")
				{
					spaces = 0;
				}
				else
				{
					switch (mw.text[mw.text.Length - 1])
					{
						case ',':
							spaces = space_comma;
							break;

						case '.':
							spaces = space_period;
							break;

						case '!':
							spaces = space_exclamation;
							break;

						case '?':
							spaces = space_question;
							break;

						case ':':
							spaces = space_colon;
							break;

						case ';':
							spaces = space_semicolon;
							break;

						default:
							spaces = 1;
							break;
					}
				}
				string spaced = new string(' ', spaces) + word;
				if (mw.fnum == fnum)
				{
					// Measuring the combined text rather than the word alone includes kerning and
					// the gap. Example: previous "Hello" 500 wide, "Hello world" 1100 wide, so
					// width is 600; with "world" 480 wide, the gap alone is 120.
					Size size = TextSize(mw.text + spaced, font, device.paper.ppi.Height, gtest);
					int width = size.Width - mw.sdraw.Width;
					// The right edge is the area's right side minus the paragraph's right indent.
					if (state.cursor.pdraw.X + width > area.Right - state.para.iright)
					{
						wrap = true;
					}
					else if (mw.c_text.R == state.color.c_text.R && mw.c_text.G == state.color.c_text.G && mw.c_text.B == state.color.c_text.B && mw.c_text.A == state.color.c_text.A)
					{
						int justify = state.para.justify;
						// Full justification (3) keeps every word separate so TextJustify can
						// spread them; the cursor moves only by the gap, and the append below adds
						// the word's width.
						if (justify == 3)
						{
							state.cursor.pdraw.X += width - another.Width;
						}
						else
						{
							if (key.Length > 0)
							{
								// The reference index points just past the inserted spaces inside
								// the merged text, e.g. previous "Hello" plus one space gives
								// index 6.
								MyRef mr = new MyRef
								{
									key = key,
									word = mw,
									index = mw.text.Length + spaces,
									length = word.Length
								};
								unresolved.Add(mr);
							}
							mw.text += spaced;
							mw.sdraw.Width += width;
							state.cursor.pdraw.X += width;
							// Merged into the previous word, so no new MyWord is created below.
							append = false;
						}
					}
					else
					{
						// Same font but different colour: advance by the gap only, then append as
						// a new word.
						state.cursor.pdraw.X += width - another.Width;
					}
				}
				else
				{
					// A different font measures only the spaces plus the word, in the new word's
					// font.
					int width = TextSize(spaced, font, device.paper.ppi.Height, gtest).Width;
					if (state.cursor.pdraw.X + width > area.Right - state.para.iright)
					{
						wrap = true;
					}
					else
					{
						state.cursor.pdraw.X += width - another.Width;
					}
				}
				if (wrap)
				{
					// Finishes the line. The returned size drives the line feed:
					// size*120/100*20*spacing, e.g. size 10 and spacing 1.0 give 12*20 = 240 units
					// of 1/1440 inch.
					int feed = TextJustify(false);
					int spacing = (((feed * 120) / 100) * 20);
					spacing = (int)(spacing * state.para.spacing);
					state.cursor.pdraw.Y += spacing;
					// This repeats NextColumn and NextPage inline, except that the new cursor X
					// below uses the left indent without the first-line indent.
					if (state.cursor.pdraw.Y > area.Height - state.margin.bottom)
					{
						state.column.number++;
						if (state.column.number > state.column.total)
						{
							CustomStop();
							// A page is inserted after the current one only when later pages
							// exist, so their content keeps its own pages.
							if (state.page.number < state.page.total)
							{
								Size psize = state.page.GetSize(state.page.number);
								DoInsert(state.page.number + 1, psize);
							}
							state.page.number++;
							state.column.number = 1;
						}
						area = state.GetArea(state.page.number, state.column.number);
						state.cursor.pdraw.Y = state.margin.top;
					}
					state.cursor.pdraw.X = area.Left + state.para.ileft;
				}
			}
			if (append)
			{
				MyWord mw2 = new MyWord();
				if (key.Length > 0)
				{
					MyRef mr = new MyRef
					{
						key = key,
						word = mw2,
						index = 0,
						length = word.Length
					};
					unresolved.Add(mr);
				}
				mw2.page = state.page.number;
				mw2.pdraw.X = state.cursor.pdraw.X;
				// Subscript words are lowered by 60% of the font size in 1/1440 inch units, e.g.
				// size 10 gives 120; the cursor itself is not moved.
				if (font.sub)
				{
					mw2.pdraw.Y = state.cursor.pdraw.Y + (int)(font.size * 20 * 0.6f);
				}
				else
				{
					mw2.pdraw.Y = state.cursor.pdraw.Y;
				}
				mw2.sdraw.Width = another.Width;
				mw2.sdraw.Height = another.Height;
				mw2.text = word;
				mw2.fnum = fnum;
				mw2.c_text = state.color.c_text;
				// Marks the page with the word's colour class from ColorTest, which may raise
				// OnNewPage.
				Dirty(mw2.page, ColorTest(mw2.c_text));
				contents.Add(mw2);
				state.cursor.pdraw.X += another.Width;
				state.chain.words.Add(mw2);
			}
			// Clears the home flags set by HomeParagraph and HomeColumn, showing that content now
			// follows the home position.
			state.cursor.home = 0;
		}

		/// <summary>
		/// Passes the page and colour bits to state.page.Dirty and raises OnNewPage with that page
		/// number only when Dirty returns true.
		/// </summary>
		void Dirty(int pnum,int bits)
		{
			if(state.page.Dirty(pnum,bits)==true)
			{
				if(OnNewPage!=null)
				{
					OnNewPage(this,pnum);
				}
			}
		}

		void DoAppend(Size psize)
		{
			state.page.Append(psize);
		}

		/// <summary>
		/// Makes room for a new page at pnum: every content item, signature caption and signature
		/// date on page pnum or later moves up one page before state.page inserts it. Example:
		/// inserting at 3 moves items on pages 3 and 4 to 4 and 5.
		/// </summary>
		void DoInsert(int pnum,Size psize)
		{
			int count;

			count=contents.Count;
			for(int index=0;index<count;index++)
			{
				MyContent mc=(MyContent)contents[index];
				if(mc.page>=pnum)
				{
					mc.page++;
				}
			}
			count=sigcaps.Count;
			for(int index=0;index<count;index++)
			{
				MySigCap ms=(MySigCap)sigcaps[index];
				if(ms.page>=pnum)
				{
					ms.page++;
				}
			}
			count=sigdates.Count;
			for(int index=0;index<count;index++)
			{
				MySigDate ms=(MySigDate)sigdates[index];
				if(ms.page>=pnum)
				{
					ms.page++;
				}
			}

			state.page.Insert(pnum,psize);
		}

		/// <summary>
		/// A positive pnum deletes that page and moves later pages down one. Any other value keeps
		/// only page |pnum|, renumbered to 1, and deletes everything else. Fonts no longer used by
		/// any kept word or signature date are freed, and the remaining font indices are compacted.
		/// </summary>
		void DoDelete(int pnum)
		{
			int index1;
			int index2;

			int absnum=Math.Abs(pnum);
			ArrayList locks=new ArrayList();

			//--------
			// ready
			index2=fonts.Count;
			// locks has one flag per font, set below for each font that a kept item still uses.
			for(index1=0;index1<index2;index1++)
			{
				locks.Add(false);
			}

			//--------
			// content
			index2=contents.Count;
			index1=index2;
			// Walks backwards, so RemoveAt never shifts an item that has not been visited yet.
			while(index1 > 0)
			{
				int index=index1-1;
				MyContent mc=(MyContent)contents[index];
				bool keep=true;
				if(pnum>0)
				{
					if(mc.page==absnum)
					{
						keep=false;
					}
					else if(mc.page>absnum)
					{
						mc.page--;
					}
				}
				else
				{
					if(mc.page==absnum)
					{
						mc.page=1;
					}
					else
					{
						keep=false;
					}
				}
				if(keep==false)
				{
					if(mc is MyImage)
					{
						MyImage image=(MyImage)mc;
						int keeper=-1;
						// Later images may share this image's data through refer. The first of
						// them takes over crc, cache and a copy of bshow (the deleted image disposes
						// its own when collected), and the other sharers are pointed at it.
						for(int index3=index1;index3<index2;index3++)
						{
							MyContent mc2=(MyContent)contents[index3];
							if(mc2 is MyImage)
							{
								MyImage image2=(MyImage)mc2;
								if(image2.refer==index)
								{
									image2.refer=keeper;
									if(keeper==-1)
									{
										image2.crc=image.crc;
										image2.cache=image.cache;
										image2.bshow=new Bitmap(image.bshow);
										// After contents.RemoveAt(index), index3 moves down one
										// slot, so the keeper's final index is index3-1.
										keeper=index3-1;
									}
								}
								else if(image2.refer>index)
								{
									// Indices above the removed entry drop by one, so references
									// to them are decremented to match.
									image2.refer--;
								}
							}
						}
						// Only frees the image when no later image took over its data.
						if(keeper==-1)
						{
							image.Free();
						}
					}
					else
					{
						mc.Free();
					}
					contents.RemoveAt(index);
					index2--;
				}
				else if(mc is MyWord)
				{
					MyWord mw=(MyWord)mc;
					// Only kept words lock their font; sigcaps do not lock fonts here.
					locks[mw.fnum]=true;
				}
				index1--;
			}

			//--------
			// signature caption
			index2=sigcaps.Count;
			index1=index2;
			while(index1 > 0)
			{
				int index=index1-1;
				MySigCap ms=(MySigCap)sigcaps[index];
				bool keep=true;
				if(pnum>0)
				{
					if(ms.page==absnum)
					{
						keep=false;
					}
					else if(ms.page>absnum)
					{
						ms.page--;
					}
				}
				else
				{
					if(ms.page==absnum)
					{
						ms.page=1;
					}
					else
					{
						keep=false;
					}
				}
				if(keep==false)
				{
					ms.Free();
					sigcaps.RemoveAt(index);
					index2--;
				}
				index1--;
			}

			//--------
			// signature date
			index2=sigdates.Count;
			index1=index2;
			while(index1 > 0)
			{
				int index=index1-1;
				MySigDate ms=(MySigDate)sigdates[index];
				bool keep=true;
				if(pnum>0)
				{
					if(ms.page==absnum)
					{
						keep=false;
					}
					else if(ms.page>absnum)
					{
						ms.page--;
					}
				}
				else
				{
					if(ms.page==absnum)
					{
						ms.page=1;
					}
					else
					{
						keep=false;
					}
				}
				if(keep==false)
				{
					sigdates.RemoveAt(index);
					index2--;
				}
				else
				{
					locks[ms.fnum]=true;
				}
				index1--;
			}

			//--------
			// equate
			ArrayList equate=new ArrayList();
			// Maps old font indices to new ones: unused fonts get -1, used ones are renumbered in
			// order. Example: fonts 0, 1, 2 with only 0 and 2 used give equate [0, -1, 1].
			int relate=0;
			index2=fonts.Count;
			for(index1=0;index1<index2;index1++)
			{
				if((bool)locks[index1]==false)
				{
					equate.Add(-1);
				}
				else
				{
					equate.Add(relate);
					relate++;
				}
			}
			index2=contents.Count;
			for(index1=0;index1<index2;index1++)
			{
				MyContent mc=(MyContent)contents[index1];
				if(mc is MyWord)
				{
					MyWord mw=(MyWord)mc;
					mw.fnum=(int)equate[mw.fnum];
				}
			}
			index2=sigdates.Count;
			for(index1=0;index1<index2;index1++)
			{
				MySigDate ms=(MySigDate)sigdates[index1];
				ms.fnum=(int)equate[ms.fnum];
			}

			//--------
			// fonts
			index2=fonts.Count;
			index1=index2;
			// Removed backwards, so the indices in locks still match the fonts not yet visited.
			while(index1 > 0)
			{
				int index=index1-1;
				MyFont mf=(MyFont)fonts[index];
				if((bool)locks[index]==false)
				{
					mf.Free();
					fonts.RemoveAt(index);
					index2--;
				}
				index1--;
			}

			//--------
			// done
			state.page.Delete(pnum);
		}

		/// <summary>
		/// Advances by one line of a feed-point font, then starts the next paragraph line. Example:
		/// feed 12 gives 14*20 = 280 units of 1/1440 inch at spacing 1.0. Past the bottom margin it
		/// moves to the next column instead.
		/// </summary>
		void NextParagraph(int feed)
		{
			int percentage=(feed*120)/100;
			int spacing=(percentage*20);
			spacing=(int)(spacing*state.para.spacing);
			state.cursor.pdraw.Y+=spacing;
			Rectangle area=state.GetArea(state.page.number,state.column.number);
			if(state.cursor.pdraw.Y>(area.Height-state.margin.bottom))
			{
				NextColumn();
			}
			else
			{
				HomeParagraph();
			}
		}

		void NextColumn()
		{
			state.column.number++;
			// Column numbers start at 1, so passing total moves to a new page.
			if(state.column.number>state.column.total)
			{
				NextPage();
			}
			else
			{
				HomeColumn();
			}
		}

		/// <summary>
		/// Calls CustomStop before the page number changes. A new page of the current page's size
		/// is inserted only when the current page is not the last; on the last page the number
		/// simply increments.
		/// </summary>
		void NextPage()
		{
			CustomStop();

			if(state.page.number<state.page.total)
			{
				Size psize=state.page.GetSize(state.page.number);
				DoInsert(state.page.number+1,psize);
			}
			state.page.number++;
			HomePage();
		}

		void HomeParagraph()
		{
			Rectangle area=state.GetArea(state.page.number,state.column.number);
			// The first line of a paragraph starts at the area's left edge plus both the left and
			// first-line indents; bit 1 of home records this.
			state.cursor.pdraw.X=area.X+state.para.ileft+state.para.ifirst;
			state.cursor.home|=1;
		}

		void HomeColumn()
		{
			// Bit 2 of home marks the top of a column; the paragraph's start X is then set as
			// well.
			state.cursor.pdraw.Y=state.margin.top;
			state.cursor.home|=2;
			HomeParagraph();
		}

		void HomePage()
		{
			state.column.number=1;
			HomeColumn();
		}

		/// <summary>
		/// Lays out the words of the finished line in state.chain and empties it. Returns the
		/// line's size for the line feed, or the current font size when the chain is empty. end is
		/// true on a paragraph's last line, which is not spread under full justification.
		/// </summary>
		int TextJustify(bool end)
		{
			int size;

			if(state.chain.length>0)
			{
				size=state.chain.GetSize(fonts);
				int count=state.chain.length;
				for(int index=0;index<count;index++)
				{
					MyWord mw=state.chain[index];
					MyFont mf=(MyFont)fonts[mw.fnum];
					int moveY=(size-mf.size)*20;
					mw.pdraw.Y+=moveY;
				}

				Rectangle area=state.GetArea(state.page.number,state.column.number);
				// width is the space left between the cursor and the right edge less the right
				// indent.
				int width=area.Right-state.para.iright-state.cursor.pdraw.X;

				// Mode 1 shifts the whole line by half the free space, mode 2 by all of it, mode 3
				// spreads it over the gaps; any other value leaves words where they were placed.
				switch(state.para.justify)
				{
					case 1:
						width/=2;
						for(int index=0;index<count;index++)
						{
							MyWord mw=state.chain[index];
							mw.pdraw.X+=width;
						}
						break;

					case 2:
						for(int index=0;index<count;index++)
						{
							MyWord mw=state.chain[index];
							mw.pdraw.X+=width;
						}
						break;

					case 3:
						if(end==false)
						{
							// The first word stays put and word i gets i/(count-1) of the space,
							// e.g. 3 words with 300 free move by 0, 150 and 300; a single word is
							// not moved.
							int divisor=count-1;
							if(divisor>0)
							{
								for(int index=0;index<count;index++)
								{
									if(index>0)
									{
										MyWord mw=state.chain[index];
										mw.pdraw.X+=(width*index)/divisor;
									}
								}
							}
						}
						break;
				}

				state.chain.Reset();
			}
			else
			{
				size=state.font.size;
			}
			return size;
		}

		/// <summary>
		/// Measures text with GenericTypographic at resolution r and converts to 1/1440 inch, e.g.
		/// 96 pixels at r=96 gives 1440. Pixel values are truncated to int before scaling, and
		/// empty text gives Size.Empty.
		/// </summary>
		Size TextSize(string text,MyFont font,int r,Graphics gtest)
		{
			Size size=Size.Empty;
			if(text.Length>0)
			{
				// The trailing space becomes a period so that MeasureString, which ignores
				// trailing spaces under GenericTypographic, still measures a trailing character;
				// the width is then that of a period.
				if(text[text.Length-1]==' ')
				{
					// in the case of command directed strings that end in spaces
					text=text.Substring(0,text.Length-1)+'.';
				}
				SizeF sizef=gtest.MeasureString(text,font.Make(r),0,StringFormat.GenericTypographic);
				size.Width=(((int)sizef.Width)*1440)/r;
				size.Height=(((int)sizef.Height)*1440)/r;
			}
			return size;
		}

		/// <summary>
		/// Returns the index of a font matching every attribute, with the name compared
		/// case-insensitively, adding one if there is none. When nothing matches, the loop leaves
		/// index equal to the old count, which is where fonts.Add places the new font.
		/// </summary>
		int LoadFont(string name,int size,bool bold,bool under,bool italic,bool super,bool sub)
		{
			bool found=false;
			int count=fonts.Count;
			int index;
			for(index=0;index<count;index++)
			{
				MyFont mf=(MyFont)fonts[index];
				if(String.Compare(mf.name,name,true)==0 && mf.size==size && mf.bold==bold && mf.under==under && mf.italic==italic && mf.super==super && mf.sub==sub)
				{
					found=true;
					break;
				}
			}
			if(!found)
			{
				MyFont mf=new MyFont();
				mf.name=name;
				mf.size=size;
				mf.bold=bold;
				mf.under=under;
				mf.italic=italic;
				mf.super=super;
				mf.sub=sub;
				fonts.Add(mf);
			}
			return index;
		}

		/// <summary>
		/// Returns 1 for pure black or pure white and 2 for any other colour, ignoring alpha; the
		/// result goes to Dirty as page bits.
		/// </summary>
		int ColorTest(Color c)
		{
			int value;
			if((c.R==0 && c.G==0 && c.B==0) || (c.R==255 && c.G==255 && c.B==255))
			{
				value=1;
			}
			else
			{
				value=2;
			}
			return value;
		}

		/// <summary>
		/// Parses "x:y/x:y/..." into points, each coordinate passed through Relative with the
		/// cursor, e.g. "100:200/300:200/200:400" gives three points. Any item without exactly one
		/// colon throws.
		/// </summary>
		Point[] ParsePoints(string t)
		{
			string[] pt=t.Split('/');
			int count=pt.Length;
			Point[] pp=new Point[count];
			for(int index=0;index<count;index++)
			{
				string[] xy=pt[index].Split(':');
				int length=xy.Length;
				if(length==2)
				{
					pp[index].X=Relative(xy[0],CursorX);
					pp[index].Y=Relative(xy[1],CursorY);
				}
				else
				{
					throw new Exception("Library.Canvas - Invalid number of coordinates");
				}
			}
			return pp;
		}

		/// <summary>
		/// Reads the whole file c_dir+name into a buffer; the path is plain concatenation, so c_dir
		/// must end with a separator. Returns null when c_dir is empty or the file does not exist.
		/// </summary>
		byte[] CacheIn(string name)
		{
			byte[] buffer=null;
			if(c_dir.Length>0)
			{
				string filename=c_dir+name;
				if(System.IO.File.Exists(filename))
				{
					System.IO.FileStream fs=new System.IO.FileStream(filename,System.IO.FileMode.Open,System.IO.FileAccess.Read);
					int fileLength=(int)fs.Length;
					buffer=new byte[fileLength];
					fs.Read(buffer,0,fileLength);
					fs.Close();
				}
			}
			return buffer;
		}

		/// <summary>
		/// Creates or overwrites c_dir+name with data; does nothing when c_dir is empty.
		/// </summary>
		void CacheOut(string name,byte[] data)
		{
			if(c_dir.Length>0)
			{
				string filename=c_dir+name;
				using(System.IO.FileStream fs=new System.IO.FileStream(filename,System.IO.FileMode.Create,System.IO.FileAccess.Write))
				{
					fs.Write(data,0,data.Length);
				}
			}
		}

		/// <summary>
		/// Frees every font, content item, signature caption and signature date before clearing
		/// their lists, then clears the stack and the lookup tables.
		/// </summary>
		void Free()
		{
			this.stack.Clear();
			foreach(MyFont mf in fonts)
			{
				mf.Free();
			}
			fonts.Clear();
			foreach(MyContent mc in contents)
			{
				mc.Free();
			}
			contents.Clear();
			foreach(MySigCap ms in sigcaps)
			{
				ms.Free();
			}
			sigcaps.Clear();
			foreach(MySigDate ms in sigdates)
			{
				ms.Free();
			}
			sigdates.Clear();
			this.dictionary.Clear();
			this.unresolved.Clear();
			this.bookmarks.Clear();
		}

		/// <summary>
		/// Header for canvas data, passing the name "Canvas" and the values 1 and 1 to FileHead.
		/// </summary>
		protected class CanvasHead:FileHead
		{
			public CanvasHead() : base("Canvas",1,1)
			{
			}
		}

		protected class TextUtility
		{
			/// <summary>
			/// Returns the CRC16 of the UTF-8 bytes of text, or 0 for an empty string.
			/// </summary>
			public static int CRC16(string text)
			{
				int value=0;
				if(text.Length>0)
				{
					byte[] data=new UTF8Encoding().GetBytes(text);
					CRC16 crc=new CRC16();
					crc.Start();
					crc.DoData(data,data.Length);
					crc.Stop();
					value=crc.CRC;
				}
				return value;
			}

			/// <summary>
			/// Returns the CRC32 of the UTF-8 bytes of text, or 0 for an empty string.
			/// </summary>
			public static long CRC32(string text)
			{
				long value=0;
				if(text.Length>0)
				{
					byte[] data=new UTF8Encoding().GetBytes(text);
					CRC32 crc=new CRC32();
					crc.Start();
					crc.DoData(data,data.Length);
					crc.Stop();
					value=crc.CRC;
				}
				return value;
			}

			public static byte[] MD5Hash(string text)
			{
				// this will return a 16 byte value
				byte[] hash=new byte[16];
				// Only non-empty text is hashed; for empty text the zero-filled 16-byte array is
				// returned.
				if(text.Length>0)
				{
					byte[] data=new UTF8Encoding().GetBytes(text);
					MD5CryptoServiceProvider md5=new MD5CryptoServiceProvider();
					hash=md5.ComputeHash(data);
				}
				return hash;
			}
		}
	}
}
