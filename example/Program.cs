using System;
using System.Drawing;
using System.Windows.Forms;
using DockHelper;

namespace Example
{
    /// <summary> Docks a small form at the top right of a main form; move the main form and the small one follows. </summary>
    static class Program
    {
        /// <summary> Entry point </summary>
        [STAThread]
        static void Main()
        {
            Form main = new Form { Text = "Main", StartPosition = FormStartPosition.Manual, Location = new Point( 100, 100 ), Size = new Size( 400, 300 ) };
            Form small = new Form { Text = "Docked", StartPosition = FormStartPosition.Manual, Size = new Size( 200, 150 ) };

            new FormDockHelper( small, main, FormDockHelper.DockLocation.TopRight );

            main.Shown += ( sender, e ) => small.Show( main );
            Application.Run( main );
        }
    }
}
