/*
 * Stores a certificate with its creation date and answers the DIC and cash-register code by
 * reading them from the certificate's X509Certificate2. Both lookups run on each call rather than
 * being cached, and a null certificate is rejected at construction.
 */
using System;

namespace WellaLio.Core.Data.Records
{
    public sealed class CertificateRecord : CashRegisterRecord
    {
        #region Fields

        private readonly DateTimeOffset createDateField;
        private readonly Certificate certificateField;

        #endregion

        #region Constructors

        public CertificateRecord(DateTimeOffset createDate, Certificate certificate)
        {
            createDateField = createDate;
            certificateField = certificate ?? throw new ArgumentNullException(nameof(certificate));
        }

        #endregion

        #region Public properties

        public override DateTimeOffset CreateDate
        {
            get { return createDateField; }
        }

        public Certificate Certificate
        {
            get { return certificateField; }
        }

        #endregion

        #region Public methods

        public override TaxNumber GetDIC()
        {
            // The X509Certificate2 property is read on every call; the value comes from the GetDIC
            // extension, not from a field of this record.
            var x509Certificate = this.Certificate.X509Certificate2;
            return x509Certificate.GetDIC();
        }

        public override ORPCode GetCashRegisterCode()
        {
            var x509Certificate = this.Certificate.X509Certificate2;
            return x509Certificate.GetCashRegisterCode();
        }

        #endregion
    }
}
