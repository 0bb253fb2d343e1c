using System;
using WellaLio.Core.Data;


namespace WellaLio
{
    public sealed class WithdrawReceipt : CashTransferReceiptBase
    {
        public WithdrawReceipt(ORPCode cashRegisterCode, Amount amount)
          : base(cashRegisterCode, ReceiptType.Withdraw, amount)
        {

        }

        /// <summary>
        /// Hashes the same five members that Equals compares, so receipts that compare equal always
        /// get the same hash code.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(Amount, CashRegisterCode, FooterText, HeaderText, ReceiptType);

        protected override bool Equals(ReceiptBase other)
        {
            // A receipt of any other concrete type is never equal to this one, even with identical
            // content.
            if (other is not WithdrawReceipt x) return false;

            return Equals(x);
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>true if the current object is equal to the <paramref name="other">other</paramref> parameter; otherwise, false.</returns>
        public bool Equals(WithdrawReceipt other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;

            // Content equality: two distinct withdraw receipts are equal when type, amount,
            // register code, header and footer all match.
            if (this.ReceiptType != other.ReceiptType) return false;
            if (this.Amount != other.Amount) return false;
            if (this.CashRegisterCode != other.CashRegisterCode) return false;
            if (this.FooterText != other.FooterText) return false;
            if (this.HeaderText != other.HeaderText) return false;

            return true;
        }
    }
}
