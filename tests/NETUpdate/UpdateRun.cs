using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Library;
using Microsoft.Win32;
using NETUpdate;
using Xunit;

namespace Tests.NETUpdate
{
	/// <summary>
	/// NETUpdate copied into a folder of its own, with the stand-in update server serving the
	/// package 1.1\App to a gate of this run's own; its data and registry go at the end.
	/// </summary>
	public class UpdateRun : IDisposable
	{
		public string Gate = "G" + Guid.NewGuid().ToString("N");
		public string App = Temp.Folder();
		public UpdateServerProcess Server;

		public UpdateRun()
		{
			Server = new UpdateServerProcess(Gate + "=secret");
			Directory.CreateDirectory(Path.Combine(Server.Root, "1.1", "App"));
			foreach (string f in Directory.GetFiles(Temp.Bin))
			{
				string name = Path.GetFileName(f);
				if (name.StartsWith("NETUpdate.exe") || name == "Library.dll" || name.StartsWith("System.")) File.Copy(f, App + name);
			}
		}

		/// <summary>
		/// The data folder of a build of this run's gate.
		/// </summary>
		public string Data(string build)
		{
			return WorkPath.FolderBuild(WorkPathType.Local, Gate, build);
		}

		/// <summary>
		/// A token file of the data folder of build App.
		/// </summary>
		public InitFile Ini(string file)
		{
			InitFile ini = new InitFile();
			ini.FileLoad(Data("App") + file);
			return ini;
		}

		/// <summary>
		/// Runs NETUpdate on package 1.1\App with this script, as Program sets it up; no dialog
		/// may show.
		/// </summary>
		public void Run(string script)
		{
			Server.Put("1.1", "App.script", script);
			Assert.Equal(new string[0], Show("secret", "App"));
		}

		/// <summary>
		/// Runs a FormMain of this run for a package, answering Abort to a retry and OK to any
		/// other dialog; gives the dialogs seen.
		/// </summary>
		public List<string> Show(string key, string package)
		{
			Ui ui = new Ui(f => f is FormRetryFail ? DialogResult.Abort : DialogResult.OK);
			ui.Run(() => Application.Run(Form(key, package)));
			return ui.Seen;
		}

		/// <summary>
		/// Starts NETUpdate as a user does, on package 1.1\App with this script.
		/// </summary>
		public void Start(string script, params string[] more)
		{
			Server.Put("1.1", "App.script", script);
			string args = "\"" + App + "NETUpdate.exe\" 30 " + Server.Url + " " + Gate + " secret \"1.1\\App\"";
			foreach (string a in more) args += " \"" + a + "\"";
			ProcessStartInfo psi = new ProcessStartInfo("mono", args);
			psi.UseShellExecute = false;
			Process p = Process.Start(psi);
			if (!p.WaitForExit(60000))
			{
				p.Kill();
				Assert.Fail("NETUpdate did not end");
			}
		}

		/// <summary>
		/// A part of NETUpdate's log, decoded.
		/// </summary>
		public string LogPart(string part)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(App + "NETUpdate.XML");
			XmlElement e = doc.DocumentElement[part];
			return e == null ? String.Empty : Encoding.UTF8.GetString(Convert.FromBase64String(e.InnerText.Trim()));
		}

		/// <summary>
		/// A FormMain set up as Program does, for a package of this run.
		/// </summary>
		public FormMain Form(string key, string package)
		{
			FormMain form = new FormMain();
			form.Timeout = 30;
			form.URL = Server.Url;
			form.TheGate = Gate;
			form.TheKey = key;
			form.GroupName = "1.1";
			form.BuildName = package;
			form.RPath = App;
			form.BuildPath = App;
			return form;
		}

		public void Dispose()
		{
			Server.Dispose();
			Directory.Delete(Path.GetDirectoryName(Data("App").TrimEnd('/')), true);
			Registry.CurrentUser.DeleteSubKeyTree("Software\\" + Gate, false);
		}
	}
}
