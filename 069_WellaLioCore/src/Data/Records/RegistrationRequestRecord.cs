/*
 * Keeps a registration request with its raw text and derives the creation date, DIC and
 * cash-register code from the request's header and data. These overrides are sealed, so the
 * location and receipt subclasses share the same lookups, and both constructor arguments are
 * required.
 */
using System;

namespace WellaLio.Core.Data.Records
{
    public abstract class RegistrationRequestRecord : CashRegisterRecord
    {
        #region Fields

        private readonly RegistrationRequest requestField;
        private readonly string rawRequestField;

        #endregion

        #region Constructors

        protected RegistrationRequestRecord(RegistrationRequest request, string rawRequest)
        {
            requestField = request ?? throw new ArgumentNullException(nameof(request));
            rawRequestField = rawRequest ?? throw new ArgumentNullException(nameof(rawRequest));
        }

        #endregion

        #region Properties

        public RegistrationRequest Request
        {
            get { return requestField; }
        }

        public string RawRequest
        {
            get { return rawRequestField; }
        }

        #endregion

        #region Public properties

        public sealed override DateTimeOffset CreateDate
        {
            // The record date is the request date from the header, not a time taken when the
            // record is built.
            get { return this.Request.Header.RequestDate; }
        }

        public sealed override TaxNumber GetDIC()
        {
            return this.Request.Data.DIC;
        }

        public sealed override ORPCode GetCashRegisterCode()
        {
            return this.Request.Data.CashRegisterCode;
        }

        #endregion
    }
}
