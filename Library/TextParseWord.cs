using System;
using System.Collections;
using System.Text;

namespace Library
{
	/// <summary>
	/// One word of a script line: text in double quotes ("" stands for one quote), or a bare
	/// word that names a variable or is read as a value.
	/// </summary>
	public class TextParseWord
	{
		public string Text;
		public bool Quoted;

		public TextParseWord(string text, bool quoted)
		{
			Text = text;
			Quoted = quoted;
		}

		/// <summary>
		/// Splits a line into its words.
		/// </summary>
		public static ArrayList Parse(string line)
		{
			ArrayList words = new ArrayList();
			int i = 0;
			while (i < line.Length)
			{
				if (Char.IsWhiteSpace(line[i]))
				{
					i++;
				}
				else if (line[i] == '"')
				{
					StringBuilder sb = new StringBuilder();
					i++;
					while (true)
					{
						if (i >= line.Length)
						{
							throw new Exception("Closing quote expected");
						}
						if (line[i] == '"')
						{
							if (i + 1 < line.Length && line[i + 1] == '"')
							{
								sb.Append('"');
								i += 2;
								continue;
							}
							i++;
							break;
						}
						sb.Append(line[i++]);
					}
					words.Add(new TextParseWord(sb.ToString(), true));
				}
				else
				{
					int start = i;
					while (i < line.Length && !Char.IsWhiteSpace(line[i]) && line[i] != '"')
					{
						i++;
					}
					words.Add(new TextParseWord(line.Substring(start, i - start), false));
				}
			}
			return words;
		}
	}
}
