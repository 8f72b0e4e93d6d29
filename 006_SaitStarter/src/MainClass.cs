/*
 * Joins all command-line arguments into one string, passes it to Process.Start, and shows any
 * failure's message in a message box.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;

namespace SaitStarter
{
    class MainClass
    {
        static void Main(params string[] args)
        {
            try
            {
                StringBuilder url = new StringBuilder();
                foreach (string s in args)
                {
                    // Every argument is followed by a space, so the joined string ends with one.
                    url.Append(s).Append(' ');
                }
                Process.Start(url.ToString());
            }
            catch (Exception e)
            {
                MessageBox.Show("Error during start site: " + e.Message);
            }
        }
    }
}
