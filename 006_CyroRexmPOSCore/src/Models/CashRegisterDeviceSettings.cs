/*
 * Gives typed access to a cash register's settings. No property has a backing field: each reads
 * through GetAsOrDefault with its own type and writes through Set, so the values live in the
 * storage of the DeviceSettings base. The constructors start empty, take an existing string
 * dictionary, or copy another settings object, all through the base.
 */
using System.Collections.Generic;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Interfaces;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class CashRegisterDeviceSettings : DeviceSettings,
        ICashRegisterDeviceSettings, ISaleDeviceSettings
    {
        public CashRegisterDeviceSettings() { }

        /// <summary>
        /// Lets settings be built from a plain string dictionary; the stored values then reach the
        /// typed properties only through the conversions GetAsOrDefault performs.
        /// </summary>
        public CashRegisterDeviceSettings(IDictionary<string, string> dict) :
            base(dict) { }

        public CashRegisterDeviceSettings(CashRegisterDeviceSettings settings) :
            base(settings) { }

        /// <summary>
        /// This is the only decimal setting; the others are bool or string. A new setting should
        /// follow the same get/set pattern with its matching type argument.
        /// </summary>
        public decimal MaxQuantity
        {
            get => this.GetAsOrDefault<decimal>();
            set => this.Set(value);
        }

        public bool OpenedPrices
        {
            get => this.GetAsOrDefault<bool>();
            set => this.Set(value);
        }

        public bool NoticeOnNegativeSale
        {
            get => this.GetAsOrDefault<bool>();
            set => this.Set(value);
        }

        public bool SecretCustomersCardId
        {
            get => this.GetAsOrDefault<bool>();
            set => this.Set(value);
        }

        public bool SecretEmployeesId
        {
            get => this.GetAsOrDefault<bool>();
            set => this.Set(value);
        }

        public bool VisibleQuantities
        {
            get => this.GetAsOrDefault<bool>();
            set => this.Set(value);
        }

        public bool CustomerMode
        {
            get => this.GetAsOrDefault<bool>();
            set => this.Set(value);
        }

        /// <summary>
        /// String settings come back through GetAsOrDefault&lt;string&gt;, so code that reads them
        /// should allow for a value that was never set.
        /// </summary>
        public string DefaultFiscalName
        {
            get => this.GetAsOrDefault<string>();
            set => this.Set(value);
        }

        public string DefaultOrderEndpointName
        {
            get => this.GetAsOrDefault<string>();
            set => this.Set(value);
        }

        public string DefaultStockName
        {
            get => this.GetAsOrDefault<string>();
            set => this.Set(value);
        }

        public bool PrintPluStats
        {
            get => this.GetAsOrDefault<bool>();
            set => this.Set(value);
        }

        public string SortPlusBy
        {
            get => this.GetAsOrDefault<string>();
            set => this.Set(value);
        }

        public bool LogoutAfterSaleExit
        {
            get => this.GetAsOrDefault<bool>();
            set => this.Set(value);
        }

        public bool MergeTicketItems
        {
            get => this.GetAsOrDefault<bool>();
            set => this.Set(value);
        }

        public bool PreferCodes
        {
            get => this.GetAsOrDefault<bool>();
            set => this.Set(value);
        }
    }
}
