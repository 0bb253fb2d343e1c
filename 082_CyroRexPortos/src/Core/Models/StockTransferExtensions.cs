/*
 * Reads an optional ticket id from the transfer's Meta dictionary. It throws on a null transfer,
 * and returns false when Meta is null or has no "ticketId" key.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Portos.Core.Models
{
	public static class StockTransferExtensions
	{
        public static bool TryGetTicketIdFromMeta(this StockTransfer stockTransfer,
			[NotNullWhen(true)] out string? ticketId)
        {
            if (stockTransfer is null)
                throw new ArgumentNullException(nameof(stockTransfer));
                
            ticketId = null;
            return stockTransfer.Meta?.TryGetValue("ticketId", out ticketId) == true;
        }
	}
}
