/*
 * A plain record of one payment on a stock transfer: its type, amount, optional paid time, note,
 * and who created it and when.
 */
using System;
using CyroRex.Math;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class StockTransferPayment
	{
		public StockTransferPaymentType PaymentType { get; set; }

		public MoneyInfo Amount { get; set; }

		public DateTime? PaidAt { get; set; }

		public string Note { get; set; }

		public DateTime CreatedAt { get; set; }

		public UserInfo CreatedBy { get; set; }
	}
}
