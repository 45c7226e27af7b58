namespace Library
{
	/// <summary>
	/// Exchanges two values.
	/// </summary>
	public class UtilSwap
	{
		public static void Swap(ref int a, ref int b)
		{
			int t = a;
			a = b;
			b = t;
		}
	}
}
