using Obsalin.Shared;
using System;
using System.Windows.Forms;

namespace Obsalin
{
    static class Program
    {
        /// <summary>
        /// Opens the tool window on the account of the user who starts it.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new FrmCarsemsarComBahrain(new Account(), null));
        }
    }
}
