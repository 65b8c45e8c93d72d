using System;
using System.Windows.Forms;

namespace EYDFA_UART_Protocol_V2
{
    internal static class Program
    {
        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // To customize application configuration such as set high DPI settings or default font,
            // see https://aka.ms/applicationconfiguration.
            ApplicationConfiguration.Initialize();
            // Blocks until the main form closes; the form owns the amplifier session for the life
            // of the process.
            Application.Run(new Form1());
        }
    }
}
