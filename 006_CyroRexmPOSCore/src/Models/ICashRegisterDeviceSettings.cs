/*
 * Read-only settings of a cash register device, combining device settings with the read-only
 * settings contract. They cover a decimal quantity limit, sale and display flags, default fiscal,
 * order endpoint and stock names, and Plu sorting held as a plain string.
 */
namespace CyroRex.mPOS.Core.Models
{
    using CyroRex.mPOS.Core.Interfaces;

    public interface ICashRegisterDeviceSettings : IDeviceSettings, IReadOnlySettings
    {
        decimal MaxQuantity { get; }

        bool OpenedPrices { get; }

        bool NoticeOnNegativeSale { get; }

        bool SecretCustomersCardId { get; }

        bool SecretEmployeesId { get; }

        bool VisibleQuantities { get; }

        bool CustomerMode { get; }

        string DefaultFiscalName { get; }

        string DefaultOrderEndpointName { get; }

        string DefaultStockName { get; }

        bool PrintPluStats { get; }

        string SortPlusBy { get; }

        bool LogoutAfterSaleExit { get; }

        bool MergeTicketItems { get; }

        bool PreferCodes { get; }
    }
}
