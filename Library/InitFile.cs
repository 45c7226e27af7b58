using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Library
{
	/// <summary>
	/// A file of tokens, one "Token=Value" a line; other lines are passed over.
	/// Tokens are found whatever their case. A form keeps its place in one (FormLoad, FormSave);
	/// a dialog opened from a form keeps its tokens inside the form's (Parent).
	/// </summary>
	public class InitFile
	{
		private OrderedDictionary tokens = new OrderedDictionary(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// The token file this one is kept in: with a Parent, FileLoad and FileSave read and write
		/// the parent's tokens named "file.Token" instead of a file.
		/// </summary>
		public InitFile Parent { get; set; }

		public void FileText(string text)
		{
			tokens.Clear();
			foreach (string line in text.Replace("\r\n", "\n").Split('\n'))
			{
				int p = line.IndexOf('=');
				if (p > 0)
				{
					tokens[line.Substring(0, p).Trim()] = line.Substring(p + 1).Trim();
				}
			}
		}

		/// <summary>
		/// Reads the tokens of a file; a file not yet written gives none.
		/// </summary>
		public void FileLoad(string file)
		{
			if (Parent != null)
			{
				tokens.Clear();
				string prefix = file + ".";
				foreach (DictionaryEntry de in Parent.tokens)
				{
					string key = (string)de.Key;
					if (key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
					{
						tokens[key.Substring(prefix.Length)] = de.Value;
					}
				}
			}
			else if (File.Exists(file))
			{
				FileText(File.ReadAllText(file, Encoding.UTF8));
			}
			else
			{
				tokens.Clear();
			}
		}

		public void FileSave(string file)
		{
			if (Parent != null)
			{
				string prefix = file + ".";
				ArrayList old = new ArrayList();
				foreach (string key in Parent.tokens.Keys)
				{
					if (key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) old.Add(key);
				}
				foreach (string key in old)
				{
					Parent.tokens.Remove(key);
				}
				foreach (DictionaryEntry de in tokens)
				{
					Parent.tokens[prefix + de.Key] = de.Value;
				}
				return;
			}
			StringBuilder sb = new StringBuilder();
			foreach (DictionaryEntry de in tokens)
			{
				sb.Append(de.Key + "=" + de.Value + "\r\n");
			}
			File.WriteAllText(file, sb.ToString());
		}

		public bool Exists(string token)
		{
			return tokens.Contains(token);
		}

		public string GetString(string token)
		{
			return tokens.Contains(token) ? (string)tokens[token] : String.Empty;
		}

		/// <summary>
		/// The tokens, in the order of the file.
		/// </summary>
		internal ICollection Tokens
		{
			get { return tokens.Keys; }
		}

		public int GetInt32(string token)
		{
			return MyConvert.ToInt32(GetString(token));
		}

		public void TokenSet(string token, string value)
		{
			tokens[token] = value;
		}

		public void TokenSet(string token, int value)
		{
			TokenSet(token, MyConvert.ToString(value));
		}

		/// <summary>
		/// Puts a form back at the place and size FormSave kept (within its minimum and maximum
		/// size); a form with none kept is centred on the form it opens from, or on the screen.
		/// </summary>
		public void FormLoad(Form form)
		{
			if (Exists("Left"))
			{
				form.SetBounds(GetInt32("Left"), GetInt32("Top"), GetInt32("Width"), GetInt32("Height"));
				return;
			}
			Form over = form.Owner != null ? form.Owner : Form.ActiveForm;
			Rectangle r = over != null && over != form ? over.Bounds : Screen.FromControl(form).WorkingArea;
			form.Location = new Point(r.X + (r.Width - form.Width) / 2, r.Y + (r.Height - form.Height) / 2);
		}

		/// <summary>
		/// Keeps a form's place and size (its normal ones when it is maximised or minimised).
		/// </summary>
		public void FormSave(Form form)
		{
			Rectangle r = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
			TokenSet("Left", r.X);
			TokenSet("Top", r.Y);
			TokenSet("Width", r.Width);
			TokenSet("Height", r.Height);
		}
	}
}
