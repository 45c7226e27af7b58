/*
 * Tests the updater end to end: its entry point with bad arguments, a full update against a local
 * package server, server failures, and the script engine on its own. Dialogs are answered by Ui,
 * which records each one's type and text, and tests compare those records and files written to
 * disk. UpdateRun and UpdateServerProcess hold a server and temporary folders for one test each.
 * Executable and WaitRead let shell scripts stand in for the app being updated and report that
 * they ran.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Library;
using NETUpdate;
using Xunit;

namespace Tests.NETUpdate
{
	public class UpdateTests
	{
		/// <summary>
		/// When started, this script writes its own path into ran.txt beside it, so reading that
		/// file shows which script ran.
		/// </summary>
		public const string AppScript = "#!/bin/sh\necho $0 > \"$(dirname \"$0\")/ran.txt\"\n";

		/// <summary>
		/// No arguments, or arguments of the wrong count or a non-numeric first value, must end in
		/// exactly one message box.
		/// </summary>
		[Theory]
		[InlineData(new string[0], "This program must be invoked\r\nfrom another program.")]
		[InlineData(new[] { "30", "http://127.0.0.1:1/", "G" }, "Invalid parameter(s)")]
		[InlineData(new[] { "soon", "http://127.0.0.1:1/", "G", "K", "App" }, "Invalid parameter(s)")]
		public void WrongArgumentsShowAMessageAndRunNothing(string[] args, string message)
		{
			// Every dialog is answered OK; Seen keeps each one in the order it opened.
			Ui ui = new Ui(f => DialogResult.OK);
			ui.Run(() => typeof(FormMain).Assembly.EntryPoint.Invoke(null, new object[] { args }));
			Assert.Equal(new[] { "MessageBoxForm: " + message }, ui.Seen);
		}

		[Fact]
		public void UpdateRunFetchesChangedFilesAndStartsTheApp()
		{
			using (UpdateRun run = new UpdateRun())
			{
				string app = run.App;
				Executable(app + "App", "#!/bin/sh\necho old\n");
				Executable(app + "Other", AppScript);
				run.Server.Put("1.1\\App", "App", AppScript);
				// 200 copies of a 29-character line give 5800 characters, written into a subfolder
				// that does not yet exist in the app folder.
				string text = new StringBuilder().Insert(0, "a line of text that repeats\r\n", 200).ToString();
				run.Server.Put("1.1\\App", "sub/new.txt", text);

				run.Start("Result \"App\"\r\n");
				// App must now hold the server's script, not the old one that only printed "old".
				Assert.Equal(AppScript, File.ReadAllText(app + "App"));
				Assert.Equal(text, File.ReadAllText(app + "sub/new.txt"));
				// ran.txt holds the started script's path, which shows the updated App was the one
				// run.
				Assert.Equal(app + "App", WaitRead(app + "ran.txt"));
				// The file was served as "sub/new.txt" but is logged with a backslash.
				Assert.Contains("Update file \"sub\\new.txt\"", run.LogPart("Activity"));
				Assert.Equal(String.Empty, run.LogPart("ErrorLog"));

				// A sixth argument names the app to start instead of the script's result.
				File.Delete(app + "ran.txt");
				run.Start("Result \"App\"\r\n", app + "Other");
				// Other also runs AppScript, so its path in ran.txt shows the sixth argument chose
				// it; Activity is then empty because nothing changed.
				Assert.Equal(app + "Other", WaitRead(app + "ran.txt"));
				Assert.Equal(String.Empty, run.LogPart("Activity"));
			}
		}

		[Theory]
		[InlineData("wrong", "App", "FormErrFatal: The update could not be completed: | Invalid hash | OK", "Invalid hash")]
		[InlineData("secret", "Gone", "MessageBoxForm: This software has been retired.\r\n\r\nPlease uninstall it, then contact\r\nyour provider for a new version.", "Package \"1.1\\Gone\" not found")]
		public void ServerErrorAsksToRetryThenEnds(string key, string package, string end, string fatal)
		{
			using (UpdateRun run = new UpdateRun())
			{
				run.Server.Put("1.1\\App", "App", AppScript);
				// The retry dialog's text varies, so only its type is kept; the test expects one
				// retry and then the closing dialog.
				Assert.Equal(new[] { "FormRetryFail: ", end }, run.Show(key, package).ConvertAll(s => s.StartsWith("FormRetryFail") ? "FormRetryFail: " : s));
				Assert.Equal(fatal, run.LogPart("ErrorFatal"));
			}
		}

		[Fact]
		public void ScriptJumpsOnAVariableGivesItsResultAndLogsFailures()
		{
			string app = Temp.Folder();
			File.WriteAllText(app + "App", "x");
			// GetEngine is private, so it is called through reflection with ten arguments: the app
			// folder, an empty string and four nulls.
			ScriptEngine engine = (ScriptEngine)typeof(FormMain).GetMethod("GetEngine", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(new FormMain(), new object[] { "G", "K", "1.1", "App", app, "", null, null, null, null });
			Packet bank = new Packet();
			object result = engine.Process(
				"FileExist \"App\" have\r\n" +
				"JumpIf have found\r\n" +
				"Result \"none\"\r\n" +
				"Label found\r\n" +
				"# a comment\r\n" +
				"Bogus 1\r\n" +
				"FileExist \"say \"\"hi\"\".txt\" quoted\r\n" +
				"FileExist \"App\"\r\n" +
				"Result \"App\"\r\n", bank);
			Assert.Equal("App", result);
			Assert.Equal(true, bank["have"]);
			Assert.Equal(false, bank["quoted"]);
			Assert.Equal("Line 6 Bogus {Unknown command}\r\nLine 8 FileExist {Wrong number of parameters}\r\n", bank.GetString("ErrorLog"));
		}

		internal static void Executable(string file, string text)
		{
			File.WriteAllText(file, text);
			// Waiting for chmod makes sure the mode is set before the script is started.
			Process.Start("chmod", "+x \"" + file + "\"").WaitForExit();
		}

		internal static string WaitRead(string file)
		{
			// Polls up to 100 times, 100 ms apart (about 10 s); if the file never appears,
			// ReadAllText throws.
			for (int i = 0; i < 100 && !File.Exists(file); i++) Thread.Sleep(100);
			// Gives the script time to finish writing; Trim removes echo's newline.
			Thread.Sleep(100);
			return File.ReadAllText(file).Trim();
		}
	}
}
