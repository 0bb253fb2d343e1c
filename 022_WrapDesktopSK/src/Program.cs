/*
 * Passes the command-line arguments and the SK country code to the shared application startup.
 */
using System;
using System.Windows.Forms;
using Sarah.Core;

namespace Wrap.Desktop.SK
{
    static class Program
    {
        [STAThread]
        static void Main(string[] param)
        {
            ApplicationStartup.StartApplication(param, CountryCode.SK);
        }
    }
}
