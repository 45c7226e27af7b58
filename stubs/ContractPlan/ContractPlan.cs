// Stand-in for a contract plug-in of the product (outside code), for contracts of type "Plan":
// ExternalLoad runs it with a packet and an action, and it works on the packet it is handed.
using System;
using Library;

public class ContractPlan
{
	/// <summary>
	/// A lapsed contract may be reinstated within two years of its closing.
	/// </summary>
	public const int ReinstateYears = 2;

	public static void Invoke(Packet data, string action, CallbackExternalAction callback)
	{
		switch (action)
		{
			case "CanReinstate":
				DateTime last = data.GetDateTime("DateClosed").Date.AddYears(ReinstateYears);
				data["DateReinstate"] = last;
				data["CanReinstate"] = DateTime.Today <= last;
				break;
			default:
				throw new Exception("Unknown action \"" + action + "\"");
		}
	}
}
