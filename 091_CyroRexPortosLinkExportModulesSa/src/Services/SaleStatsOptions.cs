/*
 * Holds the dates, fiscal names and stock transfer types that select sale statistics. The class
 * also exposes `Types` through `ISaleStatsOptions`, and that view replaces a null or empty array
 * with `GetFallbackTypes()`.
 */
using CyroRex.mPOS.Core.Models;
using System;
using System.Collections.Generic;
using static System.FormattableString;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.Services
{
    internal sealed partial class SaleStatsOptions : ISaleStatsOptions
    {
        
        public DateTime? DateFrom
        {
            get; set;
        }

        public DateTime? DateTo
        {
            get; set;
        }

        public IReadOnlyCollection<string> FiscalNames
        {
            get; set;
        }

        public StockTransferType[] Types
        {
            get; set;
        }

        IReadOnlyCollection<StockTransferType> ISaleStatsOptions.Types
        {
            // The property pattern fails for both null and zero length, so either case falls back.
            get => Types is { Length: not 0 } ? Types : GetFallbackTypes();
        }
    }
}
