using System;
using System.Text.RegularExpressions;

namespace Library
{
	/// <summary>
	/// The text of a document whose $Tokens are filled in one by one. A token is found only as a
	/// whole word, so "$Fixed" never takes the start of "$FixedDate"; a token that is never
	/// filled stays in the text as it is.
	/// </summary>
	public class Template
	{
		private string text;

		public Template(string text)
		{
			this.text = text;
		}

		/// <summary>
		/// The text with the tokens filled so far.
		/// </summary>
		public string Text
		{
			get { return text; }
		}

		/// <summary>
		/// A flag token: it is marked as set by taking it out of the text.
		/// </summary>
		public void SubToken(string token)
		{
			SubToken(token, String.Empty);
		}

		public void SubToken(string token, string value)
		{
			text = Regex.Replace(text, Regex.Escape(token) + "(?![0-9A-Za-z_])", delegate(Match m) { return value; });
		}
	}
}
