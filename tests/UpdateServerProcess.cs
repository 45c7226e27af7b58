/*
 * Starts the UpdateServer program under mono on a free loopback port, serving files from a new
 * temporary Root, and kills it on Dispose. Put writes package files under Root. Temp supplies the
 * test binaries folder and unique temporary folders.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Tests
{
	/// <summary>
	/// The stand-in update server (stubs/UpdateServer) on a free port, serving a package
	/// folder made in a temporary folder.
	/// </summary>
	public class UpdateServerProcess : IDisposable
	{
		public string Root = Temp.Folder();
		public string Url;
		private Process process;

		public UpdateServerProcess(string gate_key)
		{
			// Port 0 lets the system pick a free port, which is released so the server can bind
			// it.
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			Url = "http://127.0.0.1:" + port + "/";
			ProcessStartInfo psi = new ProcessStartInfo("mono", "UpdateServer.exe " + port + " \"" + Root + "\" " + gate_key);
			psi.WorkingDirectory = Temp.Bin;
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			process = Process.Start(psi);
			// Blocks until the server prints its first line of output.
			process.StandardOutput.ReadLine();
		}

		/// <summary>
		/// Writes a file of the package group\package.
		/// </summary>
		public void Put(string package, string name, string text)
		{
			Put(package, name, Encoding.UTF8.GetBytes(text));
		}

		public void Put(string package, string name, byte[] bytes)
		{
			// A package such as "1.1\App" becomes the folder 1.1/App; name may itself contain
			// subfolders.
			string file = Path.Combine(Root, package.Replace('\\', '/'), name);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllBytes(file, bytes);
		}

		public void Dispose()
		{
			process.Kill();
			process.WaitForExit();
		}
	}

	public static class Temp
	{
		public static string Bin = Path.GetDirectoryName(typeof(Temp).Assembly.Location);

		public static string Folder()
		{
			// The GUID's 32 hex digits keep folders apart. The trailing separator lets callers
			// append file names directly.
			string f = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
			Directory.CreateDirectory(f);
			return f;
		}
	}
}
