/*
 * Routes a contract action to an external handler named "Contract" followed by the contract type.
 */
using Library;

namespace MelmeVex
{
	public class ContractPlugIn
	{
		/// <summary>
		/// Same as the five-argument form, with no callback.
		/// </summary>
		public static void Invoke(string rpath, string type, Packet data, string action)
		{
			Invoke(rpath,type,data,action,null);
		}
		public static void Invoke(string rpath, string type, Packet data, string action, CallbackExternalAction callback)
		{
			string external = "Contract"+type;
			ExternalLoad.Invoke(rpath,external,data,action,callback);
		}
	}
}
