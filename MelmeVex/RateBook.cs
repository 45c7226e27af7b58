using System.Collections;

namespace MelmeVex
{
	/// <summary>
	/// The rates of every product, each a RateProduct found by its product index.
	/// </summary>
	public class RateBook
	{
		public ArrayList list = new ArrayList();

		/// <summary>
		/// The product of the index, ignoring case; a product without rates when the book has none
		/// for it.
		/// </summary>
		public RateProduct GetProduct(string index)
		{
			foreach ( RateProduct p in this.list )
			{
				if ( string.Compare(p.index, index, true) == 0 )
					return p;
			}
			return new RateProduct(index);
		}
	}
}
