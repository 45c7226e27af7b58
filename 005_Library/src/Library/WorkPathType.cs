using System.Windows.Forms;
using System.Drawing.Imaging;


namespace Library
{
	// в этом файле: WorkPathType
	public enum WorkPathType { Local = 0, Common = 1, }
}
