/*
 * Base for receipts that list sold items. It owns an item collection that is never null, plus
 * optional payments and rounding. ApplyTo copies these into the request data and builds a VAT
 * summary from the items.
 */
using Adapters;
using WellaLio.Core.Exceptions;
using System;

namespace WellaLio.Core.Data {
	public abstract class CashRegisterReceiptBase : ReceiptBase {
		private readonly ReceiptItems _items;
		private ReceiptPayments _payments;
		private RoundingAmount _roundingAmount;

		protected CashRegisterReceiptBase(ORPCode cashRegisterCode)
			: this(cashRegisterCode, new ReceiptItems()) {
		}
		protected CashRegisterReceiptBase(ORPCode cashRegisterCode, ReceiptItems items)
			: base(cashRegisterCode) {
			// Items is set only here and never replaced, so it can't be null later; Payments and
			// RoundingAmount have no such check and may stay null.
			_items = items ?? throw new ArgumentNullException(nameof(items));
		}


		#region Propreties

		public ReceiptItems Items {
			get { return _items; }
		}
		public ReceiptPayments Payments {
			get { return _payments; }
			set { _payments = value; }
		}
		public RoundingAmount RoundingAmount {
			get { return _roundingAmount; }
			set { _roundingAmount = value; }
		}
		#endregion

		protected override void ApplyTo(ReceiptRegistrationRequestReceiptData data) {
			if (data == null)
				throw new ArgumentNullException(nameof(data));

			// The request gets Clone() results, not the receipt's own instances. The VAT summary
			// is built from those cloned items, and RoundingAmount is passed through unchanged,
			// even when null.
			var items = Items?.Clone();
			var payments = Payments?.Clone();

			data.Items = items;
			data.Payments = payments;
			data.RoundingAmount = RoundingAmount;

			var summary = VatRatesTaxSummary.Create(items);
			global::Utilities.ReceiptMapper.ApplyVatRates(data, summary, RoundingAmount);
		}
	}
}
