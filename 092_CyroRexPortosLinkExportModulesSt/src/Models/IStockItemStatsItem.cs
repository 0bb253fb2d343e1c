/*
 * Read-only view of one computed row: the source transfer with its optional stock taking and
 * ticket, the PLU's quantity and purchase prices, and stock-taking counts that stay null without a
 * matching line.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.StockItemStats.Services.Calculation;
using System;

namespace CyroRex.Portos.Link.ExportModules.StockItemStats.Models
{
    internal interface IStockItemStatsItem
    {
        StockTransfer StockTransfer { get; }

        StockTaking StockTaking { get; }

        Ticket Ticket { get; }

        Math.Quantity TotalQuantity { get; }

        Math.Money TotalPurchasePriceWithoutVat { get; }

        Math.Money AveragePurchasePriceWithoutVat { get; }

        Math.Quantity? StockTakingItemExpectedQuantity { get; }

        Math.Quantity? StockTakingItemActualQuantity { get; }
    }
}
