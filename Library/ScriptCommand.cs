using System;
using System.Collections;

namespace Library
{
	/// <summary>
	/// A script keyword and what it does. The helpers read a word as a value: quoted text is
	/// itself, a bare word is the variable of that name in the packet, or else its own text
	/// read as a boolean, a number or text.
	/// </summary>
	public abstract class ScriptCommand
	{
		public abstract string Keyword { get; }

		public abstract object Process(Packet bank, ArrayList words);

		protected object GetObject(TextParseWord word, Packet bank)
		{
			if (word.Quoted) return word.Text;
			if (bank.TestValue(word.Text)) return bank[word.Text];
			return AutoType.Data(word.Text);
		}

		protected string GetString(TextParseWord word, Packet bank)
		{
			return MyConvert.ToString(GetObject(word, bank));
		}

		protected DateTime GetDateTime(TextParseWord word, Packet bank)
		{
			return MyConvert.ToDateTime(GetObject(word, bank));
		}

		protected long GetInt64(TextParseWord word, Packet bank)
		{
			return MyConvert.ToInt64(GetObject(word, bank));
		}

		protected bool GetBoolean(TextParseWord word, Packet bank)
		{
			return MyConvert.ToBoolean(GetObject(word, bank));
		}

		protected void SetVariable(TextParseWord word, Packet bank, object value)
		{
			if (word.Quoted)
			{
				throw new Exception("Variable name expected");
			}
			bank[word.Text] = value;
		}
	}
}
