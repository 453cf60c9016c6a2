/*
 * Runs the message loop on the main form.
 */
using System;
using System.Windows.Forms;

namespace DM550_NOLCD
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
