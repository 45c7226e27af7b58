using Library;

namespace DataNetWeb
{
	/// <summary>
	/// The graph that a product's graph module draws up from an illustration: named values and
	/// arrays of points (kept as markup, like a packet).
	/// </summary>
	public class Graph : Packet
	{
	}
}
