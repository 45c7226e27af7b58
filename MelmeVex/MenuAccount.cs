using System.Collections;

namespace MelmeVex
{
	/// <summary>
	/// The rate bands an account offers, one MenuBand for each tag, in the order they show: the
	/// columns of its rate history and the rates a RateEntry of it holds.
	/// </summary>
	public class MenuAccount
	{
		public ArrayList list;

		public MenuAccount()
		{
			this.list = new ArrayList();
		}

		public int Count { get { return this.list.Count; } }
		public MenuBand this[int i] { get { return (MenuBand)this.list[i]; } }
	}
}
