/*
 * Models a receipt issued from a cash register, building on CashRegisterReceiptBase and adding an
 * optional Customer. Equality compares receipt type, register code, customer, header and footer
 * text, items and payments, and the hash is built from the same seven values. When the receipt is
 * written into registration request data, the base fills its part first and this class then adds
 * the customer.
 */
using System;
using Adapters;

namespace WellaLio.Core.Data
{
	public sealed class CashRegisterReceipt : CashRegisterReceiptBase
	{
		private Customer customer;

		/// <summary>
		/// Starts with a new, empty ReceiptItems collection.
		/// </summary>
		public CashRegisterReceipt(ORPCode cashRegisterCode)
			: this(cashRegisterCode, new ReceiptItems())
		{ }

		public CashRegisterReceipt(ORPCode cashRegisterCode, ReceiptItems items)
			: base(cashRegisterCode, items)
		{ }

		public override ReceiptType ReceiptType
		{
			get { return ReceiptType.CashRegister; }
		}

		[Obsolete(@"V zmysle rozhodnutia Ústavného súdu SR č. 492/2021 Z. z., Nález Ústavného súdu Slovenskej republiky č. k. PL. ÚS 25/2019-117 z 10. novembra 2021 bola zrušená existencia unikátneho identifikátora kupujúceho.")]
		public Customer Customer
		{
			get { return this.customer; }
			set { this.customer = value; }
		}

		public override int GetHashCode()
		{
			return new HashCodeBuilder(new object[]
			{
				this.CashRegisterCode,
				this.Customer,
				this.FooterText,
				this.HeaderText,
				this.Items,
				this.Payments,
				this.ReceiptType
			}).ToHashCode();
		}

		/// <summary>
		/// A base-typed comparison succeeds only when the other receipt is also a
		/// CashRegisterReceipt, so other receipt kinds are unequal even when their fields match.
		/// </summary>
		protected override bool Equals(ReceiptBase other)
		{
			return other is CashRegisterReceipt receipt && this.Equals(receipt);
		}

		public bool Equals(CashRegisterReceipt other)
		{
			if (other == null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			return this.ReceiptType == other.ReceiptType
				&& this.CashRegisterCode == other.CashRegisterCode
				&& this.Customer == other.Customer
				&& (Text)this.HeaderText == (Text)other.HeaderText
				&& (Text)this.FooterText == (Text)other.FooterText
				&& ReceiptItems.Equals(this.Items, other.Items)
				&& ReceiptPayments.Equals(this.Payments, other.Payments);
		}

		protected override void ApplyTo(ReceiptRegistrationRequestReceiptData data)
		{
			base.ApplyTo(data);

			data.Customer = this.Customer;
		}
	}
}
