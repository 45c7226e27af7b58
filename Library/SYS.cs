/*
 * Supplies a delegate type for events that pass a user and an item.
 */
using System.Windows.Forms;
using System.Net.Sockets;
using System.Web;


namespace Library
{
	public delegate void EventMyXMLItem(object user, object item);
}
