using Microsoft.Win32;

namespace Library
{
	/// <summary>
	/// Close, User and ReadOnly are zero, so these are the defaults when unset.
	/// </summary>
	public enum WorkRegState { Close = 0, Open = 1, OpenToPath = 2 }
	public enum WorkRegType { User = 0, Machine = 1 }
	public enum WorkRegMode { ReadOnly = 0, Write = 1, WriteCreate = 2 }
}
