/*
 * Names two work path kinds, local and common, valued 0 and 1.
 */
using System.Windows.Forms;
using System.Drawing.Imaging;


namespace Library
{
	public enum WorkPathType { Local = 0, Common = 1, }
}
