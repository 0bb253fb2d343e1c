using CyroRex.Portos.Core.Interfaces;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Cash register settings build on the sale device settings.
    /// </summary>
    public interface ICashRegisterDeviceSettings : ISaleDeviceSettings
    {
        bool OpenedPrices { get; }

        /// <summary>
        /// Whether to transfer negative selling to the web.
        /// </summary>
        bool NoticeOnNegativeSale { get; }

        /// <summary>
        /// Shows article quantities in tickets.
        /// </summary>
        bool VisibleQuantities { get; }

        /// <summary>
        /// Order endpoint used when nothing more specific is chosen.
        /// </summary>
        string DefaultOrderEndpointName { get; }

        /// <summary>
        /// Stock used when nothing more specific is chosen.
        /// </summary>
        string DefaultStockName { get; }
    }
}
