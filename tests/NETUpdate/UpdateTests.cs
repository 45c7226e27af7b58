using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Library;
using NETUpdate;
using Xunit;

namespace Tests.NETUpdate
{
	public class UpdateTests
	{
		private const string AppScript = "#!/bin/sh\necho $0 > \"$(dirname \"$0\")/ran.txt\"\n";

		[Theory]
		[InlineData(new string[0], "This program must be invoked\r\nfrom another program.")]
		[InlineData(new[] { "30", "http://127.0.0.1:1/", "G" }, "Invalid parameter(s)")]
		[InlineData(new[] { "soon", "http://127.0.0.1:1/", "G", "K", "App" }, "Invalid parameter(s)")]
		public void WrongArgumentsShowAMessageAndRunNothing(string[] args, string message)
		{
			Ui ui = new Ui(f => DialogResult.OK);
			ui.Run(() => typeof(FormMain).Assembly.EntryPoint.Invoke(null, new object[] { args }));
			Assert.Equal(new[] { "MessageBoxForm: " + message }, ui.Seen);
		}

		[Fact]
		public void UpdateRunFetchesChangedFilesAndStartsTheApp()
		{
			using (UpdateServerProcess server = new UpdateServerProcess("G=secret"))
			{
				string app = Temp.Folder();
				foreach (string f in Directory.GetFiles(Temp.Bin))
				{
					string name = Path.GetFileName(f);
					if (name.StartsWith("NETUpdate.exe") || name == "Library.dll" || name.StartsWith("System.")) File.Copy(f, app + name);
				}
				File.WriteAllText(app + "App", "#!/bin/sh\necho old\n");
				Process.Start("chmod", "+x " + app + "App").WaitForExit();
				File.WriteAllText(app + "Other", AppScript);
				Process.Start("chmod", "+x " + app + "Other").WaitForExit();
				server.Put("1.1\\App", "App", AppScript);
				string text = new StringBuilder().Insert(0, "a line of text that repeats\r\n", 200).ToString();
				server.Put("1.1\\App", "sub/new.txt", text);
				server.Put("1.1", "App.script", "Result \"App\"\r\n");

				RunNETUpdate(app, "30", server.Url, "G", "secret", "1.1\\App");
				Assert.Equal(AppScript, File.ReadAllText(app + "App"));
				Assert.Equal(text, File.ReadAllText(app + "sub/new.txt"));
				Assert.Equal(app + "App", WaitRead(app + "ran.txt"));
				Assert.Contains("Update file \"sub\\new.txt\"", LogPart(app, "Activity"));
				Assert.Equal(String.Empty, LogPart(app, "ErrorLog"));

				// A sixth argument names the app to start instead of the script's result.
				File.Delete(app + "ran.txt");
				RunNETUpdate(app, "30", server.Url, "G", "secret", "1.1\\App", app + "Other");
				Assert.Equal(app + "Other", WaitRead(app + "ran.txt"));
				Assert.Equal(String.Empty, LogPart(app, "Activity"));
			}
		}

		[Theory]
		[InlineData("wrong", "App", "FormErrFatal: The update could not be completed: | Invalid hash | OK", "Invalid hash")]
		[InlineData("secret", "Gone", "MessageBoxForm: This software has been retired.\r\n\r\nPlease uninstall it, then contact\r\nyour provider for a new version.", "Package \"1.1\\Gone\" not found")]
		public void ServerErrorAsksToRetryThenEnds(string key, string package, string end, string fatal)
		{
			using (UpdateServerProcess server = new UpdateServerProcess("G=secret"))
			{
				server.Put("1.1\\App", "App", AppScript);
				string app = Temp.Folder();
				Ui ui = new Ui(f => f is FormRetryFail ? DialogResult.Abort : DialogResult.OK);
				ui.Run(() => Application.Run(NewForm(app, server.Url, key, package)));
				Assert.Equal(new[] { "FormRetryFail: ", end }, ui.Seen.ConvertAll(s => s.StartsWith("FormRetryFail") ? "FormRetryFail: " : s));
				Assert.Equal(fatal, LogPart(app, "ErrorFatal"));
			}
		}

		[Fact]
		public void ScriptJumpsOnAVariableGivesItsResultAndLogsFailures()
		{
			string app = Temp.Folder();
			File.WriteAllText(app + "App", "x");
			FormMain form = NewForm(app, "http://127.0.0.1:1/", "K", "App");
			ScriptEngine engine = (ScriptEngine)typeof(FormMain).GetMethod("GetEngine", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(form, new object[] { "G", "K", "1.1", "App", app, "", null, null, null, null });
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

		private static FormMain NewForm(string app, string url, string key, string package)
		{
			FormMain form = new FormMain();
			form.Timeout = 30;
			form.URL = url;
			form.TheGate = "G";
			form.TheKey = key;
			form.GroupName = "1.1";
			form.BuildName = package;
			form.RPath = app;
			form.BuildPath = app;
			return form;
		}

		private static void RunNETUpdate(string app, params string[] args)
		{
			ProcessStartInfo psi = new ProcessStartInfo("mono", app + "NETUpdate.exe " + String.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")));
			psi.UseShellExecute = false;
			Process p = Process.Start(psi);
			Assert.True(p.WaitForExit(60000), "NETUpdate did not end");
		}

		private static string WaitRead(string file)
		{
			for (int i = 0; i < 100 && !File.Exists(file); i++) Thread.Sleep(100);
			Thread.Sleep(100);
			return File.ReadAllText(file).Trim();
		}

		/// <summary>
		/// A part of the log NETUpdate.XML, decoded.
		/// </summary>
		private static string LogPart(string app, string part)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(app + "NETUpdate.XML");
			XmlElement e = doc.DocumentElement[part];
			return e == null ? String.Empty : Encoding.UTF8.GetString(Convert.FromBase64String(e.InnerText.Trim()));
		}
	}
}
