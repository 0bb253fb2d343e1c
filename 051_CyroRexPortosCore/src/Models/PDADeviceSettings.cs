/*
 * Typed view over a PDA's settings that uses a subset of the cash register's keys; each property
 * reads through GetAsOrDefault and writes through Set under its own name.
 */
using System.Collections.Generic;
using CyroRex.Portos.Core.Extensions;

namespace CyroRex.Portos.Core.Models
{
    public sealed class PDADeviceSettings : DeviceSettings, IPDADeviceSettings, ISaleDeviceSettings
    {
        public PDADeviceSettings()
        {
        }

        public PDADeviceSettings(ReadOnlyDeviceSettings settings) : base(settings)
        {
        }

        public PDADeviceSettings(IDictionary<string, string> dict) : base(dict)
        {
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public PDADeviceSettings(PDADeviceSettings settings) : base(settings)
        {
        }

        /// <summary>
        /// The key strings match the MaxQuantity, DefaultStockName and DefaultFiscalName keys of
        /// CashRegisterDeviceSettings, so both views built from the same dictionary read the same
        /// entries.
        /// </summary>
        public decimal? MaxQuantity
        {
            get => this.GetAsOrDefault<decimal?>(nameof(MaxQuantity));
            set => this.Set(value, nameof(MaxQuantity));
        }

        public string DefaultStockName
        {
            get => this.GetAsOrDefault<string>(nameof(DefaultStockName));
            set => this.Set(value, nameof(DefaultStockName));
        }

        public string DefaultFiscalName
        {
            get => this.GetAsOrDefault<string>(nameof(DefaultFiscalName));
            set => this.Set(value, nameof(DefaultFiscalName));
        }
    }
}
