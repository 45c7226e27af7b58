/*
 * Declares a two-value integer enumeration: Last is 0, Total is 1.
 */
namespace MelmeVex
{
	public enum ListAggregate : int
	{
		Last  = 0,
		Total = 1
	}
}
