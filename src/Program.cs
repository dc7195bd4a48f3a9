using System;
using System.Windows.Forms;

namespace Norronex_App
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            // Blocks on the form's message loop; the process exits when FormMain closes.
            Application.Run(new FormMain());
        }
    }
}
