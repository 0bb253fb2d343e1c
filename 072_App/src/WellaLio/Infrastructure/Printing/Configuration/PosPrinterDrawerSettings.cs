/*
 * Holds an on/off flag and a DrawerPin choice for a POS printer drawer.
 */
using WellaLio.Core.Data;

namespace WellaLio.Infrastructure.Printing.Configuration
{
    public sealed class PosPrinterDrawerSettings
    {
        public bool Enabled { get; set; }

        public DrawerPin Pin { get; set; }
    }
}
