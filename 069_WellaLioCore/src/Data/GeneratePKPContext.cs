/*
 * Two input holders for PKP generation. GeneratePKPReceiptContext carries the receipt's type,
 * number, creation time, amount and cash register code, and GeneratePKPContext pairs it with a
 * DIC. Neither changes after construction.
 */
using System;

namespace WellaLio.Core.Data {
	public sealed class GeneratePKPReceiptContext {
		private readonly ReceiptType _type;
		private readonly ReceiptNumber _number;
		private readonly DateTimeOffset _createdAt;
		private readonly Amount _amount;
		private readonly ORPCode _cashRegisterCode;


		#region Properties

		public ReceiptType Type {
			get { return _type; }
		}
		public ReceiptNumber Number {
			get { return _number; }
		}
		public DateTimeOffset CreatedAt {
			get { return _createdAt; }
		}
		public Amount Amount {
			get { return _amount; }
		}
		public ORPCode CashRegisterCode {
			get { return _cashRegisterCode; }
		}
		#endregion

		public GeneratePKPReceiptContext(ORPCode cashRegisterCode, ReceiptType type, ReceiptNumber number, DateTimeOffset createdAt, Amount amount) {
			// Only the cash register code is null-checked; the other values are stored as given.
			_cashRegisterCode = cashRegisterCode ?? throw new ArgumentNullException(nameof(cashRegisterCode));

			_type = type;
			_number = number;
			_createdAt = createdAt;
			_amount = amount;
		}
	}
	public sealed class GeneratePKPContext {
		private readonly TaxNumber _dic;
		private readonly GeneratePKPReceiptContext _receipt;


		#region Properties

		public TaxNumber DIC {
			get { return _dic; }
		}
		public GeneratePKPReceiptContext Receipt {
			get { return _receipt; }
		}
		#endregion

		public GeneratePKPContext(TaxNumber dic, GeneratePKPReceiptContext receipt) {
			// Both the DIC and the receipt context are required.
			_dic = dic ?? throw new ArgumentNullException(nameof(dic));
			_receipt = receipt ?? throw new ArgumentNullException(nameof(receipt));
		}
	}
}
