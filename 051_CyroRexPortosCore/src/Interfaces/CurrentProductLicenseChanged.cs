using System;

namespace CyroRex.Portos.Core.Interfaces
{
    /// <summary>
    /// Raised by the licence manager when activation or a refresh replaces the current licence.
    /// </summary>
    public sealed class CurrentProductLicenseChanged : EventArgs
    {
        public CurrentProductLicenseChanged(CurrentProductLicense license)
        {
            License = license;
        }

        public CurrentProductLicense License { get; }
    }
}
