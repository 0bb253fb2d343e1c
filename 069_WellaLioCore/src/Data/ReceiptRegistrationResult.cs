/*
 * A receipt registration result that adds the registered receipt's data to the header and warning
 * kept by RegistrationResult.
 */
using System;

namespace WellaLio.Core.Data
{
    public sealed class ReceiptRegistrationResult : RegistrationResult
    {
        private readonly ReceiptRegistrationResultReceiptData _ReceiptData;

        public ReceiptRegistrationResult(RegistrationResultHeader header, RegistrationResultWarning warning, ReceiptRegistrationResultReceiptData data)
            : base(header, warning)
        {
            // A null data argument throws ArgumentNullException, so ReceiptData is never null.
            _ReceiptData = data ?? throw new ArgumentNullException(App.Text.StringTable.GetString153());
        }

        public ReceiptRegistrationResultReceiptData ReceiptData => _ReceiptData;
    }
}
