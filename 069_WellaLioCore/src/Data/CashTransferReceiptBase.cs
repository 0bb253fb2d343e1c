/*
 * Base for cash deposit and withdrawal receipts, which carry one amount and no items. The type is
 * fixed at construction, and ReceiptType and ApplyTo are sealed so subclasses can't change either.
 */
using System;

namespace WellaLio.Core.Data {
	public abstract class CashTransferReceiptBase : ReceiptBase {
		private readonly ReceiptType _type;
		private readonly Amount _amount;

		protected CashTransferReceiptBase(ORPCode cashRegisterCode, ReceiptType type, Amount amount)
			: base(cashRegisterCode) {
			// Any other receipt type is rejected, so _type can only ever hold Deposit or Withdraw.
			if (type != ReceiptType.Deposit && type != ReceiptType.Withdraw)
				throw new ArgumentOutOfRangeException(nameof(type));

			_type = type;
			_amount = amount;
		}

		public sealed override ReceiptType ReceiptType {
			get { return _type; }
		}
		public Amount Amount {
			get { return _amount; }
		}

		protected sealed override void ApplyTo(ReceiptRegistrationRequestReceiptData data) {
			if (data == null)
				throw new ArgumentNullException(nameof(data));

			data.Amount = Amount;
		}
	}
}
