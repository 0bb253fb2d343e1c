/*
 * One price history entry, pairing a retail price with its date.
 */
namespace CyroRex.mPOS.Core.Models
{
    using CyroRex.Math;
    using System;

    public interface IPluPriceHistoryItem
    {
        DateTime Date { get; }

        Money RetailPrice { get; }
    }
}
