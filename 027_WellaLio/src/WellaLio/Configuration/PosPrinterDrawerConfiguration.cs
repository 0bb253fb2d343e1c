using WellaLio.Core.Data;

using PrintingSettings = WellaLio.Infrastructure.Printing.Configuration;

namespace WellaLio.Configuration
{
    public sealed class PosPrinterDrawerConfiguration
    {
        /// <summary>
        /// Enabled by default; Pin starts at the default value of DrawerPin.
        /// </summary>
        public bool Enabled { get; set; } = true;
        public DrawerPin Pin { get; set; }

        internal void BindTo(PrintingSettings.PosPrinterDrawerSettings settings)
        {
            settings.Enabled = Enabled;
            settings.Pin = Pin;
        }
    }
}
