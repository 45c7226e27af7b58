/*
 * Reads the proxy settings under Root and puts them on a web service client. Read must come before
 * Setup; until it does, enable is false and Setup leaves the client's proxy as it is.
 */
using System;
using System.Net;
using System.Web.Services.Protocols;
using Microsoft.Win32;

namespace Library
{
	/// <summary>
	/// The proxy of the machine's Internet settings (ProxyEnable, ProxyServer, ProxyOverride),
	/// handed on to a web service client.
	/// </summary>
	public class ProxyParamMachine
	{
		protected RegistryKey Root = Registry.LocalMachine;
		private bool enable;
		private string server = String.Empty;
		private string bypass = String.Empty;

		public void Read()
		{
			RegistryKey key = Root.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Internet Settings");
			if (key != null)
			{
				enable = Convert.ToInt32(key.GetValue("ProxyEnable", 0)) != 0;
				server = Convert.ToString(key.GetValue("ProxyServer", String.Empty));
				bypass = Convert.ToString(key.GetValue("ProxyOverride", String.Empty));
				key.Close();
			}
		}

		public void Setup(HttpWebClientProtocol client)
		{
			if (enable && server.Length > 0)
			{
				// Only the "<local>" entry of ProxyOverride is used here: it lets local addresses
				// bypass the proxy.
				WebProxy proxy = new WebProxy(server, bypass.Contains("<local>"));
				// The proxy is sent the credentials of the user running the process.
				proxy.UseDefaultCredentials = true;
				client.Proxy = proxy;
			}
		}
	}
}
