/*
 * Holds the string names of the resource kinds and lists them at run time by reading this class's
 * constants through ReflectionHelper, so GetAll picks up a new constant without further change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CyroRex.mPOS.Core.Helpers;

namespace CyroRex.mPOS.Core.Interfaces
{
    public static class ResourceNames
    {
        public const string ArticleCategories = "articleCategories";
        public const string Companies = "companies";
        public const string Currencies = "currencies";
        public const string Customers = "customers";
        public const string DailySalesReports = "dailySalesReports";
        public const string Devices = "devices";
        public const string Fiscals = "fiscals";
        public const string OrderEndpoints = "orderEndpoints";
        public const string Orders = "orders";
        public const string PaymentTypes = "paymentTypes";
        public const string Plus = "plus";
        public const string Roles = "roles";
        public const string Stocks = "stocks";
        public const string StockTakings = "stockTakings";
        public const string StockTransferNumberings = "stockTransferNumberings";
        public const string StockTransfers = "stockTransfers";
        public const string Tickets = "tickets";
        public const string Users = "users";
        public const string Vats = "vats";
        public const string Zones = "zones";

        /// <summary>
        /// Lazy runs the reflection once, on the first GetAll call, and its default mode lets only
        /// one thread build the list.
        /// </summary>
        private static readonly Lazy<IReadOnlyList<string>> resourceNames = new Lazy<IReadOnlyList<string>>(GetResourceNames);

        public static IEnumerable<string> GetAll()
        {
            return resourceNames.Value;
        }

        private static IReadOnlyList<string> GetResourceNames()
        {
            // Cast<string> expects every constant here to be a string, so one of another type
            // would make GetAll throw.
            return new ReadOnlyCollection<string>(ReflectionHelper.GetRawConstantValues(typeof(ResourceNames)).Cast<string>().ToList());
        }
    }
}
