/*
 * Starts the Windows Forms app. It sets the clHEFSInfo language to "en" before building
 * frmZALRARIO, then runs that form until it closes.
 */
using System;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Drawing.Imaging;
using System.Security.AccessControl;
using System.Security.Principal;

namespace ZALRARIO
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
			clHEFSInfo.sHEFSLanguage = "en";
            Application.Run(new frmZALRARIO());
        }

	
    }
}
