using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Interfaces
{
    /// <summary>
    /// The licence the licence manager currently holds.
    /// </summary>
    public sealed class CurrentProductLicense
    {
        public CurrentProductLicense(ProductLicense license)
        {
            License = license;
        }

        public ProductLicense License { get; }
    }
}
