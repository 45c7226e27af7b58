using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;

namespace Library
{
	/// <summary>
	/// A file of tokens, one "Token=Value" a line; other lines are passed over.
	/// Tokens are found whatever their case.
	/// </summary>
	public class InitFile
	{
		private OrderedDictionary tokens = new OrderedDictionary(StringComparer.OrdinalIgnoreCase);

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

		public void FileLoad(string file)
		{
			FileText(File.ReadAllText(file, Encoding.UTF8));
		}

		public void FileSave(string file)
		{
			StringBuilder sb = new StringBuilder();
			foreach (System.Collections.DictionaryEntry de in tokens)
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
	}
}
