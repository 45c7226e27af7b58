/*
 * Delegate types for reading the next item, lines and words, for pushing, pulling and peeking
 * stack objects, looping and script jumps, plus a status text callback.
 */
using System.Collections;

namespace Library
{
	public delegate void CallbackReadNext();
	/// <summary>
	/// Line and word readers return untyped ArrayList results.
	/// </summary>
	public delegate ArrayList CallbackReadLine();
	public delegate ArrayList CallbackReadWord();
	public delegate void CallbackStackLoop();
	public delegate void CallbackScriptJump(TextParseWord l);
	public delegate void CallbackStackPush (StackObject o);
	public delegate void CallbackStackPull ();
	public delegate StackObject CallbackStackPeek ();
}

namespace NETUpdate
{
	public delegate void CallbackStatus(string text);
}
