/*
 * Starts the updater by copying the command-line arguments into properties of the main form and
 * runs that form only when they are accepted. Zero arguments, or any count other than five or six,
 * shows an error and exits. With five or six arguments, any exception raised while they are
 * assigned ends in the same "Invalid parameter(s)" error.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace NETUpdate
{
    /// <summary>
    /// Entrypoint of the project
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point
        /// </summary>
        /// <param name="parameters">Array with parameters for the form</param>
        [STAThread]
        static void Main(string[] parameters)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            bool mostrarerror = false;
            // The form is created before the arguments are checked so that the five/six branch can
            // fill in its properties. It is run only if no error was flagged.
            FormMain frmmain = new FormMain();
            // Check if we have to show an error message
            switch (parameters.Length)
            {
                // If no parameters, show an error.
                case 0:
                    MessageBox.Show("This program must be invoked\r\nfrom another program.", "Internet Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    mostrarerror = true;
                    break;
                case 5:
                case 6:
                    try
                    {
                        // A non-numeric or out-of-range timeout throws here and is caught below.
                        frmmain.Timeout = Convert.ToInt32(parameters[0], CultureInfo.InvariantCulture);
                        frmmain.URL = parameters[1].ToString();
                        frmmain.TheGate = parameters[2].ToString();
                        frmmain.TheKey = parameters[3].ToString();
                        string Group = String.Empty;
                        string Name = String.Empty;
                        // The fifth argument is split at its first backslash into group and name.
                        // For example, "2.0\Setup" gives group "2.0" and name "Setup", while
                        // "Setup" alone gets group "1.1".
                        int ix = parameters[4].IndexOf("\\");
                        if (ix == -1)
                        {
                            Group = "1.1";
                            Name = parameters[4].ToString();
                        }
                        else
                        {
                            Group = parameters[4].Substring(0, ix);
                            Name = parameters[4].Substring(ix + 1);
                        }
                        frmmain.GroupName = Group;
                        frmmain.BuildName = Name;
                        frmmain.BuildPath = frmmain.RPath;
                        // The sixth argument is optional and sets App only when present.
                        if (parameters.Length > 5) frmmain.App = parameters[5].ToString();
                        // All arguments are joined with tabs into one string, including the
                        // optional sixth.
                        frmmain.MyParam = String.Join("\t", parameters);
                    }
                    catch
                    {
                        // Display an error message
                        MessageBox.Show("Invalid parameter(s)", "Internet Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        mostrarerror = true;
                    }
                    break;
                default:
                    // Display an error message
                    MessageBox.Show("Invalid parameter(s)", "Internet Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    mostrarerror = true;
                    break;
            }
            // Check if not show the error message
            if (!mostrarerror) Application.Run(frmmain);
        }
    }
}
