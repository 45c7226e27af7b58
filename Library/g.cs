/*
 * Three static string-to-int dictionaries are visible assembly-wide and start null.
 */
using System.Collections.Generic;
using System.Windows.Forms;

internal class g {
	internal static Dictionary<string,int> m,q,z;
}
