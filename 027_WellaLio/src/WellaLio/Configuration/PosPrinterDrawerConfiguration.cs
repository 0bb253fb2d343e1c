/*
 * Cash drawer options, enabled on Pin2 by default; BindTo copies both values into the drawer
 * settings, passing Pin through unconverted.
 */
using WellaLio.Core.Data;

using PrintingSettings = WellaLio.Infrastructure.Printing.Configuration;

namespace WellaLio.Configuration
{
    public sealed record PosPrinterDrawerConfiguration
    {
        public const bool DefaultEnabled = true;
        public const DrawerPin DefaultPin = DrawerPin.Pin2;

        public bool Enabled { get; set; } = DefaultEnabled;
        public DrawerPin Pin { get; set; } = DefaultPin;

        internal void BindTo(PrintingSettings.PosPrinterDrawerSettings settings)
        {
            settings.Enabled = Enabled;
            settings.Pin = Pin;
        }
    }
}
