namespace Library
{
	/// <summary>
	/// An entry of a script's block stack, named by the stack delegates of fCallbacks.cs. The
	/// update scripts need no blocks, so nothing creates one yet.
	/// </summary>
	public class StackObject
	{
	}
}
