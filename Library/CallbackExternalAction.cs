namespace Library
{
	/// <summary>
	/// Lets a plug-in ask its host to do an action on a packet while it runs.
	/// </summary>
	public delegate void CallbackExternalAction(string action, Packet data);
}
