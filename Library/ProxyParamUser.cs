using Microsoft.Win32;

namespace Library
{
	/// <summary>
	/// The proxy of the user's Internet settings; set up after the machine's, it wins.
	/// </summary>
	public class ProxyParamUser : ProxyParamMachine
	{
		public ProxyParamUser()
		{
			Root = Registry.CurrentUser;
		}
	}
}
