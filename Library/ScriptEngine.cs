using System;
using System.Collections;

namespace Library
{
	/// <summary>
	/// Runs a script, one command a line: the keyword, then its words. Besides the registered
	/// commands it knows "Label name" (a place to jump to), "JumpIf word name" (goes on after
	/// label name when word is true) and "Result word" (what Process returns). Empty lines and
	/// lines starting with # are skipped. A command that fails is logged to the packet's
	/// "ErrorLog" and the script goes on.
	/// </summary>
	public class ScriptEngine
	{
		private Hashtable commands = new Hashtable(StringComparer.OrdinalIgnoreCase);
		private Hashtable labels;
		private int next;

		public ScriptEngine()
		{
			Command(new CommandJumpIf(new CallbackScriptJump(Jump)));
			Command(new CommandResult());
		}

		public void Command(ScriptCommand command)
		{
			commands[command.Keyword] = command;
		}

		public object Process(string script, Packet bank)
		{
			object result = null;
			string[] lines = script.Replace("\r\n", "\n").Split('\n');
			ArrayList program = new ArrayList();
			labels = new Hashtable(StringComparer.OrdinalIgnoreCase);
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i].Trim();
				ArrayList words = line.StartsWith("#") ? new ArrayList() : TextParseWord.Parse(line);
				if (words.Count == 2 && String.Compare(((TextParseWord)words[0]).Text, "Label", true) == 0)
				{
					labels[((TextParseWord)words[1]).Text] = i;
				}
				program.Add(words);
			}
			for (next = 0; next < program.Count; )
			{
				int line = next++;
				ArrayList words = (ArrayList)program[line];
				if (words.Count == 0) continue;
				string keyword = ((TextParseWord)words[0]).Text;
				if (String.Compare(keyword, "Label", true) == 0) continue;
				try
				{
					ScriptCommand command = (ScriptCommand)commands[keyword];
					if (command == null)
					{
						throw new Exception("Unknown command");
					}
					object obj = command.Process(bank, words.GetRange(1, words.Count - 1));
					if (obj != null) result = obj;
				}
				catch (Exception err)
				{
					bank["ErrorLog"] = bank.GetString("ErrorLog") + "Line " + (line + 1) + " " + keyword + " {" + err.Message + "}\r\n";
				}
			}
			return result;
		}

		private void Jump(TextParseWord l)
		{
			if (!labels.ContainsKey(l.Text))
			{
				throw new Exception("Label \"" + l.Text + "\" not found");
			}
			next = (int)labels[l.Text];
		}

		private class CommandJumpIf : ScriptCommand
		{
			private CallbackScriptJump jump;

			public CommandJumpIf(CallbackScriptJump jump)
			{
				this.jump = jump;
			}

			public override string Keyword
			{
				get { return "JumpIf"; }
			}

			public override object Process(Packet bank, ArrayList words)
			{
				if (words.Count != 2)
				{
					throw new Exception("Wrong number of parameters");
				}
				if (GetBoolean((TextParseWord)words[0], bank))
				{
					jump((TextParseWord)words[1]);
				}
				return null;
			}
		}

		private class CommandResult : ScriptCommand
		{
			public override string Keyword
			{
				get { return "Result"; }
			}

			public override object Process(Packet bank, ArrayList words)
			{
				if (words.Count != 1)
				{
					throw new Exception("Wrong number of parameters");
				}
				return GetObject((TextParseWord)words[0], bank);
			}
		}
	}
}
