/*
 * Derives identifiers from a registration request receipt. The year and month come from its
 * creation date, and the receipt number completes the key. `GetReceiptId` also includes the cash
 * register code, while `GetReceiptNumberId` leaves it out. The validation code pairs the receipt's
 * OKP and PKP values.
 */
using System;
using WellaLio.Core.Data;

namespace WellaLio.Core.Extensions
{
    public static class ReceiptRegistrationRequestReceiptExtensions
    {
        public static ReceiptId GetReceiptId(this ReceiptRegistrationRequestReceipt self)
        {
            if (self is null)
                throw new ArgumentNullException(nameof(self));

            return new ReceiptId(self.CashRegisterCode, (Year) self.CreateDate.Year, (Month) self.CreateDate.Month, self.ReceiptNumber);
        }

        public static ReceiptNumberId GetReceiptNumberId(this ReceiptRegistrationRequestReceipt self)
        {
            if (self is null)
                throw new ArgumentNullException(nameof(self));

            return new ReceiptNumberId((Year) self.CreateDate.Year, (Month) self.CreateDate.Month, self.ReceiptNumber);
        }

        public static ReceiptValidationCode GetValidationCode(this ReceiptRegistrationRequestReceipt receipt)
        {
            if (receipt is null)
                throw new ArgumentNullException(nameof(receipt));

            return new ReceiptValidationCode(receipt.OKP, receipt.PKP);
        }
    }
}
