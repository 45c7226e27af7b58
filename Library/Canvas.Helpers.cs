/*
 * Helper types for Canvas, plus a public macro list that reads and writes drawing items as XML.
 * MySigDate keeps a dated stamp box, formats its date into text and reduces all of its fields to a
 * CRC or an MD5 fingerprint. MyRef and MyDef replace a key inside a word with text looked up in a
 * definition table. MyPrint drives a PrintDocument page by page through two caller callbacks that
 * share one page counter. CustomList loads overlay descriptor files for one page key and sorts
 * them, and the PDF_ classes supply font names, an LZW code table and a bit packer.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Xml;

namespace Library
{
	//
	// Canvas
	//
	public partial class Canvas
	{
		//
		// 署印欄クラス
		//

		// 署印欄情報
		protected partial class MySigCap
		{
			// メソッド

			// 求出領域
			public RectangleF Area( Size spage )
			{
				// Converts the pixel position and size into fractions of the page; e.g. pdraw
				// (100,200), sdraw 50x25 on a 1000x2000 page gives (0.1, 0.1, 0.05, 0.0125). This
				// is float division, so a zero page width or height gives infinity or NaN, not an
				// exception.
				RectangleF result = new RectangleF(
					( float ) pdraw.X / spage.Width,
					( float ) pdraw.Y / spage.Height,
					( float ) sdraw.Width / spage.Width,
					( float ) sdraw.Height / spage.Height );

				return result;
			}
		}

		//
		// 署印日付欄クラス
		//
		protected class MySigDate
		{
			// フィールド
			public int page; // 表示ページ番号
			/// <summary>
			/// Pixel position and bitmap size on the page; each is a struct, so they are copied by
			/// value.
			/// </summary>
			public Point pdraw; // 描画位置
			public Size sdraw; // ビットマップのサイズ
			public string link; // ビットマップのファイル名
			public string name; // 表示項目名
			public string format; // 表示日付の書式
			/// <summary>
			/// Private so that it can only be set through dshow, which keeps text in step with it.
			/// </summary>
			private DateTime ddraw; // 表示日付
			public string text; // 表示日付文字列
			public int fnum; // 表示色番号
			public Color c_text; // 表示色

			// プロパティ
			public DateTime dshow
			{
				// Setting the date also rebuilds text with format; a date with zero ticks (the
				// constructor's default) counts as empty and clears text.
				set
				{
					ddraw = value;
					if ( ddraw.Ticks > 0 )
					{
						text = ddraw.ToString( format );
					}
					else
					{
						text = String.Empty;
					}
				}
				get
				{
					return ddraw;
				}
			}
			/// <summary>
			/// Fingerprint over every field: integers are written directly, strings are reduced to
			/// their CRC32, and the CRC of the whole buffer is returned.
			/// </summary>
			public long MyCRC
			{
				get
				{
					byte[] data;
					int start;
					int size;

					// The buffer must hold exactly what the Put calls below write, in order; a
					// field added without enlarging size would overrun it.
					size = 68;
					data = new byte[ size ];
					start = 0;
					ByteStream.PutInt32( data, ref start, page );
					ByteStream.PutInt32( data, ref start, pdraw.X );
					ByteStream.PutInt32( data, ref start, pdraw.Y );
					ByteStream.PutInt32( data, ref start, sdraw.Width );
					ByteStream.PutInt32( data, ref start, sdraw.Height );
					ByteStream.PutInt64( data, ref start, TextUtility.CRC32( link ) );
					ByteStream.PutInt64( data, ref start, TextUtility.CRC32( name ) );
					ByteStream.PutInt64( data, ref start, TextUtility.CRC32( format ) );
					ByteStream.PutDateTime( data, ref start, ddraw );
					ByteStream.PutInt64( data, ref start, TextUtility.CRC32( text ) );
					ByteStream.PutInt32( data, ref start, fnum );
					ByteStream.PutInt32( data, ref start, c_text.ToArgb() );
					CRC32 crc = new CRC32();
					crc.Start();
					crc.DoData( data, size );
					crc.Stop();
					return crc.CRC;
				}
			}
			/// <summary>
			/// Same field order as MyCRC, but each string goes in as its 16-byte MD5, so the buffer
			/// grows to 100 bytes and the result is the MD5 of that buffer.
			/// </summary>
			public byte[] MyMD5Hash
			{
				get
				{
					byte[] data;
					int start;
					int size;

					size = 100;
					data = new byte[ size ];
					start = 0;
					ByteStream.PutInt32( data, ref start, page );
					ByteStream.PutInt32( data, ref start, pdraw.X );
					ByteStream.PutInt32( data, ref start, pdraw.Y );
					ByteStream.PutInt32( data, ref start, sdraw.Width );
					ByteStream.PutInt32( data, ref start, sdraw.Height );
					ByteStream.PutFile( data, ref start, 16, TextUtility.MD5Hash( link ) );
					ByteStream.PutFile( data, ref start, 16, TextUtility.MD5Hash( name ) );
					ByteStream.PutFile( data, ref start, 16, TextUtility.MD5Hash( format ) );
					ByteStream.PutDateTime( data, ref start, ddraw );
					ByteStream.PutFile( data, ref start, 16, TextUtility.MD5Hash( text ) );
					ByteStream.PutInt32( data, ref start, fnum );
					ByteStream.PutInt32( data, ref start, c_text.ToArgb() );
					System.Security.Cryptography.MD5 md5;
					md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
					return md5.ComputeHash( data );
				}
			}

			// コンストラクタ
			public MySigDate()
			{
				page = 0;
				pdraw = Point.Empty;
				sdraw = Size.Empty;
				link = String.Empty;
				name = String.Empty;
				format = String.Empty;
				// Zero ticks marks no date, so text stays empty until dshow is set.
				ddraw = new DateTime( 0 );
				text = String.Empty;
				fnum = 0;
				c_text = Color.Black;
			}

			// デストラクタ
			~MySigDate()
			{
				Free();
			}

			// メソッド

			// メモリ解放
			public void Free()
			{
			}

			// クローン生成
			public MySigDate Clone()
			{
				MySigDate cc;

				// Position and size are set field by field on the new object's own structs, and
				// each string goes through String.Copy, so the clone shares no string instances
				// with this one.
				cc = new MySigDate();
				cc.page = page;
				cc.pdraw.X = pdraw.X;
				cc.pdraw.Y = pdraw.Y;
				cc.sdraw.Width = sdraw.Width;
				cc.sdraw.Height = sdraw.Height;
				cc.link = String.Copy( link );
				cc.name = String.Copy( name );
				cc.format = String.Copy( format );
				cc.ddraw = ddraw;
				cc.text = String.Copy( text );
				cc.fnum = fnum;
				cc.c_text = c_text;
				return cc;
			}

			// オブジェクト型署印日付に変換
			public CanvasSigDate ObjectSigDate()
			{
				CanvasSigDate cs;

				// Carries page, position, size, the three strings and the date; text, fnum and
				// c_text are not copied into the result.
				cs = new CanvasSigDate();
				cs.page = page;
				cs.pos = pdraw;
				cs.size = sdraw;
				cs.link = link;
				cs.name = name;
				cs.format = format;
				cs.date = ddraw;
				return cs;
			}
		}

		//
		// カスタム参照データクラス
		//
		protected class MyRef // カスタム参照データ
		{
			// フィールド
			public string key; // 参照キー(参照キーと置換文字列は同一長さ)
			/// <summary>
			/// The word whose text is rewritten in place; index and length give the key's span
			/// inside that text.
			/// </summary>
			public MyWord word; // 参照キーを含む単語(置換文字列を含む)
			public int index; // 単語内の位置
			public int length; // 参照キーの長さ

			// コンストラクタ
			public MyRef()
			{
				key = String.Empty;
				word = null;
				index = 0;
				length = 0;
			}

			// 置換文字列の解決
			public void Resolve( MyDef def )
			{
				string cur;
				string sby;

				// Reads the key from the word's current text at index rather than from key, so the
				// span must still line up when Resolve runs. Example: text "ab$XYc", index 2,
				// length 3 gives "$XY". If the definition maps it to "A_B", the underscore becomes
				// a space and the text turns into "abA Bc".
				cur = word.text.Substring( index, length );
				sby = def.Resolve( cur );

				// 可視化処理
				sby = sby.Replace( '_', ' ' );

				// 置換
				word.text = word.text.Substring( 0, index )
					 + sby + word.text.Substring( index + length );
			}
		}

		//
		// カスタム定義データクラス
		//
		protected class MyDef // カスタム定義データ
		{
			// フィールド
			public string key; // 定義キー(パターン文字列)
			/// <summary>
			/// Fallback returned when the lookup key is absent from table.
			/// </summary>
			public string text; // 既定文字列
			public Hashtable table; // 定義テーブル

			// コンストラクタ
			public MyDef()
			{
				key = String.Empty;
				text = String.Empty;
				table = new Hashtable();
			}

			public MyDef( string key, string text, Hashtable table )
			{
				this.key = key;
				this.text = text;
				this.table = table;
			}

			// 文字列の解決
			public string Resolve( string d ) // d:参照文字列
			{
				string result;

				// Hashtable lookup uses the key's own equality, so a key that differs only in
				// letter case falls back to the default text.
				result = text;
				if ( table.ContainsKey( d ) )
				{
					result = MyConvert.ToString( table[ d ] );
				}
				return result;
			}
		}

		//
		// 印刷用クラス
		//
		protected class MyPrint
		{
			// フィールド
			private int page_from; // 印刷開始ページ
			private int page_to; // 印刷終了ページ
			private int page_out; // 印刷中間ページ
			private string printer; // プリンター名
			private string document; // ドキュメント名
			private CallbackPageQuery PageQuery; // ページ設定
			private CallbackPagePrint PagePrint; // ページ印刷

			// コンストラクタ
			public MyPrint( string document, int page_from, int page_to,
							string printer, CallbackPageQuery page_query,
							CallbackPagePrint page_print )
			{ if( page_to < page_from ) UtilSwap.Swap( ref page_from, ref page_to );

				// The range is inclusive and has already been put in order, so (5, 3) prints pages
				// 3, 4 and 5.
				this.page_from = page_from;
				this.page_to = page_to;
				page_out = 0;
				this.printer = printer;
				this.document = document;
				// Both callbacks are invoked without a null check in the handlers, so each must be
				// supplied.
				PageQuery += page_query;
				PagePrint += page_print;
			}

			// メソッド

			// 印刷
			public void Print()
			{
				System.Drawing.Printing.PrintDocument pd;

				pd = new System.Drawing.Printing.PrintDocument();

				// 印刷するプリンタ名を指定
				pd.PrinterSettings.PrinterName = printer;

				// ドキュメント名の設定
				pd.DocumentName = document;

				// PrintController を設定
				pd.PrintController = new System.Drawing.Printing.StandardPrintController();

				// QueryPageSettingsイベントハンドラを追加
				pd.QueryPageSettings += new System.Drawing.Printing.QueryPageSettingsEventHandler( EventQueryPage );

				// PrintPageイベントハンドラを追加
				pd.PrintPage += new System.Drawing.Printing.PrintPageEventHandler( EventPrintPage );

				// 印刷ページを初期化
				page_out = page_from;

				// 印刷
				pd.Print();
			}

			// ハンドラ

			// ページ設定
			private void EventQueryPage( object sender,
				System.Drawing.Printing.QueryPageSettingsEventArgs e )
			{
				// Raised before each PrintPage, so the caller can set paper and orientation for
				// the page that is about to print.
				PageQuery( page_out, e.PageSettings );
			}

			// ページ印刷
			private void EventPrintPage( object sender,
				System.Drawing.Printing.PrintPageEventArgs e )
			{
				// A true return from the callback cancels the whole job. Otherwise printing
				// continues until page_out reaches page_to, and the counter is advanced only after
				// a page has been drawn.
				if( PagePrint( page_out, e.PageSettings, e.Graphics ) )
				{
					// 印刷中止
					e.Cancel = true;
					return;
				}
				if( page_out < page_to ) // 次ページ有り
				{
					// 次ページ印刷の継続
					e.HasMorePages = true;

					// 次ページ設定
					page_out++;
				}
			}
		}

		//
		// カスタムリストの要素クラス
		//
		protected class CustomItem
		{
			// フィールド
			public string fpath; // カスタムファイルのパス名
			/// <summary>
			/// Parsed descriptor; Compare reads its "Z" value as the priority.
			/// </summary>
			public Packet data; // カスタムの属性

			// コンストラクタ
			public CustomItem( string fpath, Packet data )
			{
				this.fpath = fpath;
				this.data = data;
			}

			// 比較
			public int Compare( CustomItem that ) // 正: this > that
												  // 0: this = that
												  // 負: this < that
			{
				int result = 0;

				// 優先順に昇順で比較
				result = data.GetInt32( "Z" ) - that.data.GetInt32( "Z" );
				if( result == 0 )
				{
					// ファイルＩＤに基づいても比較
					result = string.Compare( fpath, that.fpath, true );
				}
				return result;
			}
		}

		//
		// カスタムリストクラス
		//
		protected class CustomList
		{
			// フィールド
			public string rpath; // ライブラリーパス名
			public string key; // 印影フォーマットのページキー名
			public ArrayList list; // 並び替え後のリスト

			// コンストラクタ
			public CustomList( string rpath, string key )
			{
				// Loading runs inside the constructor, so the list is complete and sorted as soon
				// as the object exists.
				this.rpath = rpath;
				this.key = key;
				list = new ArrayList();
				Load();
			}

			// プロパティ

			// リスト要素数
			public int Count
			{
				get
				{
					return list.Count;
				}
			}

			// リスト要素
			public CustomItem this[ int i ]
			{
				get
				{
					return ( CustomItem ) list[ i ];
				}
			}

			// ファイル名を解決
			public string Resolve( string name )
			{
				string result = name;

				// A bare file name, with no drive or directory separator, is joined to rpath by
				// plain concatenation, so rpath must end with a separator. For example, "seal.bmp"
				// becomes rpath + "seal.bmp", while "C:\x\seal.bmp" is returned unchanged.
				if( result.IndexOf( Path.VolumeSeparatorChar ) == -1 &&
					result.IndexOf( Path.DirectorySeparatorChar ) == -1 &&
					result.IndexOf( Path.AltDirectorySeparatorChar ) == -1 )
				{
					result = rpath + result;
				}
				return result;
			}

			// 画像の縮小コピー
			public Bitmap Scale( Bitmap b, int width, int height )
			{
				Bitmap result;

				result = b;

				// 横幅と縦幅は200dpi換算
				int dpi = 200;
				// Target size is the given width or height divided by 1440 and multiplied by 200
				// dpi, measured against the bitmap's pixels. Example: width 2880 and height 1440
				// with an 800x400 bitmap give min(0.5, 0.5) = 0.5, so the result is 400x200.
				decimal scale = Math.Min(
					( decimal ) width / 1440 * dpi / b.Width,
					( decimal ) height / 1440 * dpi / b.Height );

				// 縮小が必要な場合のみ
				if ( scale < 1.0M )
				{
					int swidth = ( int ) ( scale * b.Width );
					int sheight = ( int ) ( scale * b.Height );
					result = new Bitmap( swidth, sheight );
					Graphics gg = Graphics.FromImage( result );
					gg.InterpolationMode =
						System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
					gg.DrawImage( b, 0, 0, swidth, sheight );
					gg.Dispose();
					// When a scaled copy is made, the source bitmap is disposed, so callers must
					// use only the returned bitmap. When no shrinking is needed, the same object
					// comes back.
					b.Dispose();
				}
				return result;
			}

			// メソッド

			// カスタム情報の読込
			private void Load()
			{
				string[] lpath;
				string lfile;
				bool read_ng;
				Packet param;
				string sstr; // 任意文字列
				string image;

				list.Clear();
				// Throws if rpath does not exist. Matching files are then filtered: unreadable
				// files are skipped, Page must equal key ignoring case, Image must resolve to an
				// existing file, and Width and Height must be positive.
				lpath = Directory.GetFiles( rpath, "CustomCanvas*.txt" );
				foreach( string file in lpath )
				{
					// カスタム情報の読込
					read_ng = false;
					param = new Packet();
					lfile = file;
					try
					{
						param.TextIn( TextFile.Read( lfile ) );
					}
					catch
					{
						read_ng = true;
					}

					// 正常に読込み
					if( !read_ng )
					{ // 該当ページ有り
						sstr = param.GetString( "Page" ).Trim();
						if( sstr.Length > 0 &&
							String.Compare( sstr, key, true ) == 0 )
						{ // 画像ファイル有り
							image = param.GetString( "Image" ).Trim();
							if( image.Length > 0 &&
								File.Exists( Resolve( image ) ) &&
								param.GetDecimal( "Width" ) > 0 &&
								param.GetDecimal( "Height" ) > 0 )
							{
								// リストに登録
								list.Add( new CustomItem( file, param ) );
							}
						}
					}
				}

				CustomItem left;
				CustomItem right;

				// 優先順（Zパラメータの小さい順）、ファイルＩＤ順に並び替え
				{ int last, cur;

					// Bubble sort on CustomItem.Compare. It only swaps when left is strictly
					// greater, so equal items keep their directory order.
					for( last = this.list.Count - 1; last >= 1; last-- )
					{
						for( cur = 0; cur <= last - 1; cur++ )
						{
							left = ( CustomItem ) list[ cur ];
							right = ( CustomItem ) list[ cur + 1 ];
							if( left.Compare( right ) > 0 ) // left > right
							{
								// 隣合わせのノードを交換
								list[ cur ] = right;
								list[ cur + 1 ] = left;
							}
						}
					}
				}
			}
		}

		//
		// ＰＤＦフォント情報クラス
		//
		protected class PDF_Font
		{
			// フィールド

			public bool standard; // 標準フォント
			public string name; // フォントファミリ名
			public bool bold; // 強調文字
			public bool italic; // 斜体文字

			// プロパティ

			// サブタイプ
			public string Subtype
			{
				get
				{
					string result = string.Empty;

					if( standard )
					{
						// A standard font is emitted as Type1 under its own name; any other font
						// is treated as TrueType.
						result = "Type1";
					}
					else
					{
						result = "TrueType";
					}
					return result;
				}
			}

			// ベースフォント
			public string BaseFont
			{
				get
				{
					string result = string.Empty;

					if( standard )
					{
						result = name;
					}
					else
					{
						// Spaces are removed and style suffixes are added after one comma; e.g.
						// "Times New Roman" bold and italic gives "TimesNewRoman,BoldItalic". If
						// the name already has a comma, no second comma is added.
						result += name.Replace( " ", "" );
						if( bold )
						{
							if( result.IndexOf( ',' ) == -1 )
							{
								result += ",";
							}
							result += "Bold";
						}
						if( italic )
						{
							if( result.IndexOf( ',' ) == -1 )
							{
								result += ",";
							}
							result += "Italic";
						}
					}
					return result;
				}
			}

			// エンコーディング（とりあえずＡＮＳＩ）
			public string Encoding
			{
				get
				{
					string result = "WinAnsiEncoding";

					return result;
				}
			}

			// コンストラクタ
			public PDF_Font( MyFont f )
			{
				standard = false;
				name = f.name;
				bold = f.bold;
				italic = f.italic;
			}
			public PDF_Font( bool standard, string name, bool bold, bool italic )
			{
				this.standard = standard;
				this.name = name;
				this.bold = bold;
				this.italic = italic;
			}

			// メソッド

			// 比較
			public bool IsMatch( MyFont f )
			{
				bool result = false;

				// A MyFont only ever matches a non-standard entry; the family name is compared
				// ignoring case.
				if( !standard &&
					String.Compare( name, f.name, true ) == 0 &&
					bold == f.bold && italic == f.italic )
				{
					result = true;
				}
				return result;
			}
			public bool IsMatch( bool standard, string name, bool bold, bool italic )
			{
				bool result = false;

				if( this.standard == standard &&
					String.Compare( this.name, name, true ) == 0 &&
					this.bold == bold && this.italic == italic )
				{
					result = true;
				}
				return result;
			}
		}

		//
		// ＰＤＦ ＬＺＷテーブルクラス
		//
		protected class PDF_Table
		{
			// フィールド
			private Hashtable hash; // テーブル
			public int snum; // 単語数
			public int c_cc; // クリアコード
			public int c_eoi; // EOIコード

			// コンストラクタ
			public PDF_Table()
			{
				hash = new Hashtable();

				// デフォルトのテーブル作成
				Init();
			}

			// メソッド

			// テーブル作成
			public void Init()
			{
				// Codes 0 to 255 stand for the single characters of the same value. The next two
				// codes, 256 and 257, become the clear code and end-of-information code, as in PDF
				// LZW, and the first added word gets 258.
				int num = 256; // テーブル長
				string key;

				hash.Clear();

				// デフォルトテーブル
				for( int i = 0; i < num; i++ )
				{
					key = new string( ( char ) i, 1 );
					hash[ key ] = i;
				}

				// 現在
				snum = num;
				c_cc = snum++; // クリアコード
				c_eoi = snum++; // EOIコード
			}

			// 単語を登録
			public void Add( string s )
			{
				// Each call uses up the next code number, even when s is already present; in that
				// case it overwrites the earlier code.
				hash[ s ] = snum;
				snum++;
			}

			// 検索
			public int Find( string s ) // 戻り値：見つからないとき-1
			{
				Object o;

				o = hash[ s ];
				// An absent key yields null from the Hashtable, which is mapped to -1 before
				// unboxing.
				if( o == null ) o = -1;
				return ( int ) o;
			}
		}

		//
		// ＰＤＦビットクラス
		//
		protected class PDF_Bits
		{
			// フィールド
			public int b_size; // ビット数
			public byte[] b_data; // バイナリデータ

			// コンストラクタ
			public PDF_Bits()
			{

				// ビットデータ初期化
				Init();
			}

			// メソッド

			// ビット初期化
			public void Init()
			{
				b_size = 0;
				b_data = new byte[ 0 ];
			}

			// ビットデータ追加
			public void Data( int q_size, int q_data )
			{
				if( q_size > 0 )
				{
					// Splits the current bit length into a byte index and a bit offset within that
					// byte.
					int bi0 = b_size >> 3; // インデックス（B単位）
					int bi8 = b_size & 7; // インデックス（b単位）
					b_size += q_size; // ビット長更新
					q_size += bi8; // 末尾からビット長取得
					// The code is shifted so that its top bit lands just after the bits already
					// used in the current byte, inside a 24-bit window. So q_size plus the offset
					// may not exceed 24, and q_data must fit in q_size bits, or it would OR into
					// earlier codes.
					int qi = 24 - q_size;
					q_data <<= qi;

					// コード初期値を格納
					int max = b_data.Length; // 現在の追加済みデータを格納
					// Trace: the first 9-bit code 256 becomes 0x800000, which writes bytes 0x80
					// and 0x00. A second 9-bit code 257 starts at bit offset 1, becomes 0x404000
					// and ORs 0x40 into byte 1 and 0x40 into byte 2.
					int num = ( ( q_size - 1 ) >> 3 ) + 1;

					for( int n = 0; n < num; n++ )
					{
						// Capacity doubles from 1 when the write index reaches the end. New bytes
						// start at zero, which the OR below relies on.
						if( bi0 == max )
						{
							if( max == 0 ) max = 1;
							else max *= 2;
							byte[] sb_data = new byte[ max ];
							b_data.CopyTo( sb_data, 0 );
							b_data = sb_data;
						}
						b_data[ bi0++ ] |= ( byte ) ( ( ( q_data >> ( ( 2 - n ) * 8 ) ) & 0xFF ) );
					}
				}
			}

			// バイナリデータ返却
			public byte[] Get()
			{
				// Rounds the bit count up to whole bytes. With zero bits, (-1 >> 3) + 1 is 0, so
				// an empty array is returned.
				int num = ( ( b_size - 1 ) >> 3 ) + 1;
				byte[] result = new byte[ num ];
				Array.Copy( b_data, result, num );
				return result;
			}
		}

		// ページ印刷
		protected delegate bool CallbackPagePrint( int pnum, System.Drawing.Printing.PageSettings s, Graphics g );

		// ページ設定
		protected delegate void CallbackPageQuery( int pnum, System.Drawing.Printing.PageSettings s );
	}

	//
	// カスタムマクロリストクラス
	//
	public class MacroList
	{
		public object Tag; // 各プリンタの移植用
		/// <summary>
		/// Horizontal scale used by Measure, and written to and read from the Ratio attribute.
		/// </summary>
		private float my_ratio;
		public ArrayList List;

		public MacroList()
		{
			Tag = null; // 各プリンタの移植用
			my_ratio = 1.3333334f;
			List = new System.Collections.ArrayList();
		}
		public MacroList( string t )
		{
			Tag = null; // 各プリンタの移植用
			my_ratio = 1.3333334f;
			List = new System.Collections.ArrayList();
			// Items parsed from the XML text are appended after the default ratio is set; a Ratio
			// attribute replaces that ratio.
			DocumentIn( t );
		}
		public MacroList( System.Xml.XmlDocument d )
		{
			Tag = null; // 各プリンタの移植用
			my_ratio = 1.3333334f;
			List = new System.Collections.ArrayList();
			DocumentIn( d );
		}
		public MacroList( float Ratio )
		{
			Tag = null; // 各プリンタの移植用
			my_ratio = Ratio;
			List = new System.Collections.ArrayList();
		}
		~MacroList()
		{
			Free();
		}

		public float Ratio
		{
			get
			{
				return my_ratio;
			}
		}
		public static string MarkupName
		{
			get
			{
				return ( "MacroList" );
			}
		}
		public int Count
		{
			get
			{
				return ( List.Count );
			}
		}
		public MacroItem this[ int i ]
		{
			get
			{
				return ( ( MacroItem ) List[ i ] );
			}
		}

		public void Clear()
		{
			// Each item is freed before the references are dropped.
			Free();
			List.Clear();
		}
		public int Add( MacroItem item )
		{
			return ( List.Add( item ) );
		}
		public System.Xml.XmlDocument DocumentOut()
		{
			System.Xml.XmlDocument d;
			System.Xml.XmlElement e;

			d = new System.Xml.XmlDocument();
			e = d.CreateElement( MarkupName );
			d.AppendChild( e );
			MarkupOut( e );
			return ( d );
		}
		public void DocumentIn( string t )
		{
			System.Xml.XmlDocument d;

			d = new System.Xml.XmlDocument();
			// Turns off resolution of external entities and DTDs. A parse failure is swallowed,
			// which leaves the document without a root, so nothing is loaded.
			d.XmlResolver = null;
			try
			{
				d.LoadXml( t );
			}
			catch
			{
			}
			DocumentIn( d );
		}
		public void DocumentIn( System.Xml.XmlDocument d )
		{
			System.Xml.XmlElement e;

			e = d.DocumentElement;
			// The root name is compared ignoring case. Items are appended to List without clearing
			// it, so loading twice duplicates them.
			if( e != null && String.Compare( e.Name, MarkupName, true ) == 0 ) MarkupIn( e );
		}
		public void MarkupOut( System.Xml.XmlElement e )
		{
			int i;
			int n;
			MacroItem t;

			e.SetAttribute( "Ratio", MyConvert.ToString( my_ratio ) );
			n = List.Count;
			for( i = 0; i < n; i++ )
			{
				t = ( MacroItem ) List[ i ];
				// Each item creates its own child element under e and then fills in its
				// attributes.
				t.MarkupOut( t.MakeElement( e ) );
			}
		}
		public void MarkupIn( System.Xml.XmlElement e )
		{
			int i;
			System.Xml.XmlNode n;
			MacroItem o;

			// Child elements are matched to item types by markup name, ignoring case; unknown
			// elements and non-element nodes are skipped.
			if( e.HasAttribute( "Ratio" ) ) my_ratio = MyConvert.ToSingle( e.GetAttribute( "Ratio" ) );
			for( i = 0; i < e.ChildNodes.Count; i++ )
			{
				n = e.ChildNodes[ i ];
				if( n.NodeType == System.Xml.XmlNodeType.Element )
				{
					o = null;
					if( String.Compare( n.Name, MacroText.MarkupName, true ) == 0 ) o = new MacroText();
					if( String.Compare( n.Name, MacroLine.MarkupName, true ) == 0 ) o = new MacroLine();
					if( String.Compare( n.Name, MacroPath.MarkupName, true ) == 0 ) o = new MacroPath();
					if( String.Compare( n.Name, MacroImage.MarkupName, true ) == 0 ) o = new MacroImage();
					if( String.Compare( n.Name, MacroSub.MarkupName, true ) == 0 ) o = new MacroSub();
					if( o != null )
					{
						o.MarkupIn( ( System.Xml.XmlElement ) n );
						List.Add( o );
					}
				}
			}
		}
		public SizeF Measure( string f_name, FontStyle f_style, float f_size, string text )
		{
			int DefaultSize;
			int DefaultWidth;
			Bitmap tempbmp;
			Graphics tempgraph;
			float TheFontSize;
			Font TheFont;
			SizeF TheSize;

			// Text is measured at 500 times the macro size, and the result is divided back down.
			// Width is also divided by Ratio. Example: f_size 0.05 gives a 25 px font; a measured
			// 300x30 with the default ratio gives DefaultWidth 666, so the result is about 0.45 by
			// 0.06.
			DefaultSize = 500;

			// 横倍率を固定化する
			DefaultWidth = ( int ) ( DefaultSize * Ratio );

			// 計測用ダミーキャンバスを生成
			tempbmp = new Bitmap( 1, 1 );
			tempgraph = Graphics.FromImage( tempbmp );

			// フォントサイスから仮想フォントオブジェクトを生成
			TheFontSize = f_size * DefaultSize;
			TheFont = new Font( f_name, TheFontSize, f_style, GraphicsUnit.Pixel );

			// 文字列が占有する幅と高さを算出
			TheSize = tempgraph.MeasureString( text, TheFont );

			TheFont.Dispose();
			tempgraph.Dispose();
			tempbmp.Dispose();

			// マクロ単位に戻して返す
			return ( new SizeF( TheSize.Width / DefaultWidth, TheSize.Height / DefaultSize ) );
		}
		public void Free()
		{
			int i;
			int n;
			MacroItem t;

			n = List.Count;
			for( i = 0; i < n; i++ )
			{
				t = ( MacroItem ) List[ i ];
				t.Free();
			}
		}
	}

	//
	// カスタムマクロ表示クラス
	//
	public abstract class MacroItem
	{
		public object Tag; // 各プリンタの移植用
		public Color TheColor;

		public abstract System.Xml.XmlElement MakeElement( System.Xml.XmlElement e_root );
		protected MacroItem()
		{
			Tag = null; // 各プリンタの移植用
			TheColor = Color.Empty;
		}
		~MacroItem()
		{
			Free();
		}

		public virtual void MarkupOut( System.Xml.XmlElement e )
		{
			// Each subclass override calls this first, so every element carries Color.
			e.SetAttribute( "Color", MyDrawing.ToString( TheColor ) );
		}

		public virtual void MarkupIn( System.Xml.XmlElement e )
		{
			// Always runs, even when the attribute is absent, in which case GetAttribute supplies
			// an empty string.
			TheColor = MyDrawing.ToColor( e.GetAttribute( "Color" ) );
		}
		public virtual void Free()
		{
		}
	}

	//
	// カスタムマクロテキスト表示クラス
	//
	public class MacroText : MacroItem
	{
		public string Text; // 文字列
		public PointF ThePoint; // 位置ポイント
		public MacroXAlign XAlign;
		public MacroYAlign YAlign;
		public string FName; // フォント名
		public FontStyle FStyle; // フォント属性
		public float FSize; // フォントサイズ

		public MacroText()
		{
			Text = string.Empty;
			ThePoint = PointF.Empty;
			XAlign = MacroXAlign.Left;
			YAlign = MacroYAlign.Top;
			FName = "Microsoft Sans Serif";
			FStyle = FontStyle.Regular;
			FSize = 0.05f;
		}

		public static string MarkupName
		{
			get
			{
				return ( "MacroText" );
			}
		}

		public RectangleF GetRect( MacroList macro )
		{
			SizeF size;
			PointF point;
			RectangleF bound;

			// The measured box is shifted from the anchor ThePoint by the alignment. Example:
			// point (0.5, 0.5), size 0.2x0.06, Center and Bottom give a top-left corner of (0.4,
			// 0.44).
			size = macro.Measure( FName, FStyle, FSize, Text );
			point = new PointF( ThePoint.X, ThePoint.Y );
			switch( XAlign )
			{
				case MacroXAlign.Center:
					point.X -= size.Width / 2;
					break;
				case MacroXAlign.Right:
					point.X -= size.Width;
					break;
			}
			switch( YAlign )
			{
				case MacroYAlign.Center:
					point.Y -= size.Height / 2;
					break;
				case MacroYAlign.Bottom:
					point.Y -= size.Height;
					break;
			}
			bound = new RectangleF( point, size );
			return ( bound );
		}

		// 新規要素の追加
		public override System.Xml.XmlElement MakeElement( System.Xml.XmlElement e_root )
		{
			System.Xml.XmlElement e = e_root.OwnerDocument.CreateElement( MarkupName );
			e_root.AppendChild( e );
			return ( e );
		}

		// マークアップ出力
		public override void MarkupOut( System.Xml.XmlElement e )
		{
			base.MarkupOut( e );
			e.SetAttribute( "Text", Text );
			e.SetAttribute( "Point", MyDrawing.ToString( ThePoint ) );
			e.SetAttribute( "XAlign", MyConvert.ToString( ( int ) XAlign ) );
			e.SetAttribute( "YAlign", MyConvert.ToString( ( int ) YAlign ) );
			e.SetAttribute( "FName", FName );
			e.SetAttribute( "FStyle", MyDrawing.ToString( FStyle ) );
			e.SetAttribute( "FSize", MyConvert.ToString( FSize ) );
		}

		// マークアップ入力
		public override void MarkupIn( System.Xml.XmlElement e )
		{
			base.MarkupIn( e );
			// Only attributes that are present overwrite the constructor defaults.
			if( e.HasAttribute( "Text" ) )
			{
				Text = e.GetAttribute( "Text" );
			}
			if( e.HasAttribute( "Point" ) )
			{
				ThePoint = MyDrawing.ToPointF( e.GetAttribute( "Point" ) );
			}
			if( e.HasAttribute( "XAlign" ) )
			{
				try
				{
					// The catch restores the default when the number cannot be converted; the enum
					// cast itself accepts any integer.
					XAlign = ( MacroXAlign ) MyConvert.ToInt32( e.GetAttribute( "XAlign" ) );
				}
				catch
				{
					XAlign = MacroXAlign.Left;
				}
			}
			if( e.HasAttribute( "YAlign" ) )
			{
				try
				{
					YAlign = ( MacroYAlign ) MyConvert.ToInt32( e.GetAttribute( "YAlign" ) );
				}
				catch
				{
					YAlign = MacroYAlign.Top;
				}
			}
			if( e.HasAttribute( "FName" ) )
			{
				FName = e.GetAttribute( "FName" );
			}
			if( e.HasAttribute( "FStyle" ) )
			{
				FStyle = MyDrawing.ToFontStyle( e.GetAttribute( "FStyle" ) );
			}
			if( e.HasAttribute( "FSize" ) )
			{
				FSize = MyConvert.ToSingle( e.GetAttribute( "FSize" ) );
			}

		}
	}
}
