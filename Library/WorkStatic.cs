/*
 * Lists minimum and maximum size modes for forms and for windows, valued 0 and 1.
 */
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Security.Principal;
using System.Web;
using System.Security.Cryptography;

namespace Library
{
	public enum FormSizeMode { Min=0, Max=1 };
	public enum WindowSizeMode { Min=0, Max=1 };
}
