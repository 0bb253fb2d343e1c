/*
 * Holds the string names of the resource kinds that models such as Role and Stock pass to their
 * base constructors. GetAll returns these names as one list, which is built on the first request
 * and then reused.
 */
using CyroRex.Portos.Core.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.Core.Models
{
    public static class ResourceNames
    {
        /// <summary>
        /// The Lazy wrapper runs GetResourceNames once, on the first GetAll call, and every later
        /// call returns that same read-only list. In the default Lazy mode, this first build is
        /// also serialized across threads.
        /// </summary>
        private static readonly Lazy<IReadOnlyList<string>> resourceNames = new Lazy<IReadOnlyList<string>>(GetResourceNames);
        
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


        public static IEnumerable<string> GetAll() => resourceNames.Value;

        /// <summary>
        /// Every value that GetRawConstantValues yields for this type must be a string, because
        /// Cast&lt;string&gt; throws on the first one that is not, and that failure surfaces at the
        /// first GetAll call.
        /// </summary>
        private static IReadOnlyList<string> GetResourceNames() => typeof(ResourceNames).GetRawConstantValues().Cast<string>().ToList().AsReadOnly();
    }
}
