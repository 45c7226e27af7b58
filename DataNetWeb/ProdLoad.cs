using System;
using Library;

namespace DataNetWeb
{
	/// <summary>
	/// Runs the calculation module of a product, a plug-in found as ExternalLoad finds one:
	/// Invoke(ProdProfile, Packet DataPerson, Packet DataIn, Packet DataOut, string action).
	/// </summary>
	public class ProdCalcLoad
	{
		public static void Invoke(string rpath, string name, ProdProfile p, Packet DataPerson, Packet DataIn, Packet DataOut, string action)
		{
			ExternalLoad.Invoke(rpath, name,
				new Type[] { typeof(ProdProfile), typeof(Packet), typeof(Packet), typeof(Packet), typeof(string) },
				new object[] { p, DataPerson, DataIn, DataOut, action });
		}
	}

	/// <summary>
	/// Runs the graph module of a product: Invoke(ProdProfile, Packet DataPerson, Packet DataIn,
	/// Packet DataOut, Packet DataOption, Graph).
	/// </summary>
	public class ProdGraphLoad
	{
		public static void Invoke(string rpath, string name, ProdProfile p, Packet DataPerson, Packet DataIn, Packet DataOut, Packet DataOption, Graph g)
		{
			ExternalLoad.Invoke(rpath, name,
				new Type[] { typeof(ProdProfile), typeof(Packet), typeof(Packet), typeof(Packet), typeof(Packet), typeof(Graph) },
				new object[] { p, DataPerson, DataIn, DataOut, DataOption, g });
		}
	}

	/// <summary>
	/// Runs the print module of a product: Invoke(ProdProfile, Packet DataPerson, Packet DataIn,
	/// Packet DataOut, Packet DataOption, Canvas), which prints the illustration on the canvas.
	/// </summary>
	public class ProdPrintLoad
	{
		public static void Invoke(string rpath, string name, ProdProfile p, Packet DataPerson, Packet DataIn, Packet DataOut, Packet DataOption, Canvas c)
		{
			ExternalLoad.Invoke(rpath, name,
				new Type[] { typeof(ProdProfile), typeof(Packet), typeof(Packet), typeof(Packet), typeof(Packet), typeof(Canvas) },
				new object[] { p, DataPerson, DataIn, DataOut, DataOption, c });
		}
	}
}
