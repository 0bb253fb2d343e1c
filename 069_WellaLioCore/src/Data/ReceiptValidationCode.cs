/*
 * An immutable pair of an OKP value and a PKP value, both of which are required.
 */
using System;

namespace WellaLio.Core.Data
{
    public sealed class ReceiptValidationCode
    {
        private readonly CashRegisterDesignation _OKP;
        private readonly TaxpayerSignatureCode _PKP;

        public ReceiptValidationCode(CashRegisterDesignation okp, TaxpayerSignatureCode pkp)
        {
            // The arguments are checked in order, so when both are null the OKP check throws first
            // and PKP is never examined.
            _OKP = okp ?? throw new ArgumentNullException(App.Text.StringTable.GetString162());
            _PKP = pkp ?? throw new ArgumentNullException(App.Text.StringTable.GetString163());
        }

        public CashRegisterDesignation OKP => _OKP;
        public TaxpayerSignatureCode PKP => _PKP;
    }
}
