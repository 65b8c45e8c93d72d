using System.Windows.Forms;

namespace EYDFA_UART_Protocol_V2
{
    internal static class ApplicationConfiguration
    {
        /// <summary>
        ///  Initializes the application configuration.
        /// </summary>
        public static void Initialize()
        {
            // Must run before any form is created so controls pick up visual styles.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // System-aware DPI scaling; must be set before the first window is created or it has
            // no effect.
#if NETCOREAPP
            Application.SetHighDpiMode(HighDpiMode.SystemAware);
#endif
        }
    }
}
