/*
 * Runs a Windows Forms message loop with FrmMain as the main form.
 */
using System;
using System.Windows.Forms;

namespace PririNex
{
    static class Program
    {
        /// <summary>
        /// Windows Forms and its COM-based dialogs need a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Blocks until that form closes, and then Main returns.
            Application.Run(new FrmMain());
        }
    }
}
