namespace Library
{
	/// <summary>
	/// Which side of a macro text its point marks, across.
	/// </summary>
	public enum MacroXAlign { Left, Center, Right };

	/// <summary>
	/// Which side of a macro text its point marks, down.
	/// </summary>
	public enum MacroYAlign { Top, Center, Bottom };
}
