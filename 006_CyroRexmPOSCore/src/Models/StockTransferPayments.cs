/*
 * A named list of stock transfer payments, created empty or filled from any sequence.
 */
using System.Collections.Generic;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class StockTransferPayments : List<StockTransferPayment>
	{
		public StockTransferPayments()
		{
		}

		public StockTransferPayments(IEnumerable<StockTransferPayment> items) : base(items)
		{
		}
	}
}
