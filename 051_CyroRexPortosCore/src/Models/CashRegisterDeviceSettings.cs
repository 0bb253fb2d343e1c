/*
 * Typed view over a cash register's string-keyed settings. Each property reads its entry with
 * GetAsOrDefault and writes it with Set, so all values live in the underlying DeviceSettings store
 * rather than in fields. Instances can be built empty, from a read-only snapshot, from a raw
 * dictionary or by copying another instance.
 */
using System.Collections.Generic;
using CyroRex.Portos.Core.Extensions;

namespace CyroRex.Portos.Core.Models
{
    public sealed class CashRegisterDeviceSettings : DeviceSettings, ICashRegisterDeviceSettings, ISaleDeviceSettings
    {
        public CashRegisterDeviceSettings()
        {
        }

        public CashRegisterDeviceSettings(ReadOnlyDeviceSettings settings) : base(settings)
        {
        }

        public CashRegisterDeviceSettings(IDictionary<string, string> dict) : base(dict)
        {
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public CashRegisterDeviceSettings(CashRegisterDeviceSettings settings) : base(settings)
        {
        }

        /// <summary>
        /// The storage key is the property name itself via nameof, so renaming a property changes
        /// which entry it reads and writes. PDADeviceSettings uses the same key strings for its
        /// shared properties.
        /// </summary>
        public decimal? MaxQuantity
        {
            get => this.GetAsOrDefault<decimal?>(nameof(MaxQuantity));
            set => this.Set(value, nameof(MaxQuantity));
        }

        /// <summary>
        /// Flags are typed as non-nullable bool, unlike MaxQuantity, so they cannot report an unset
        /// state to callers.
        /// </summary>
        public bool OpenedPrices
        {
            get => this.GetAsOrDefault<bool>(nameof(OpenedPrices));
            set => this.Set(value, nameof(OpenedPrices));
        }

        public bool NoticeOnNegativeSale
        {
            get => this.GetAsOrDefault<bool>(nameof(NoticeOnNegativeSale));
            set => this.Set(value, nameof(NoticeOnNegativeSale));
        }

        public bool VisibleQuantities
        {
            get => this.GetAsOrDefault<bool>(nameof(VisibleQuantities));
            set => this.Set(value, nameof(VisibleQuantities));
        }

        public string DefaultFiscalName
        {
            get => this.GetAsOrDefault<string>(nameof(DefaultFiscalName));
            set => this.Set(value, nameof(DefaultFiscalName));
        }

        public string DefaultOrderEndpointName
        {
            get => this.GetAsOrDefault<string>(nameof(DefaultOrderEndpointName));
            set => this.Set(value, nameof(DefaultOrderEndpointName));
        }

        public string DefaultStockName
        {
            get => this.GetAsOrDefault<string>(nameof(DefaultStockName));
            set => this.Set(value, nameof(DefaultStockName));
        }
    }
}
