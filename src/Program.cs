/*
 * Shows the editor, then runs the message loop on an frmScript given that editor, so closing
 * frmScript ends the program.
 */
using System;
using System.Windows.Forms;

namespace FacilFox
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            CodeForm editor = new CodeForm();
            editor.Show();
            Application.Run(new frmScript(editor));
        }
    }
}
