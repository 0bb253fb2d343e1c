/*
 * The non-generic RegisterReceiptRequest wraps any ReceiptBase with an optional external id and
 * builds a ReceiptRegistrationRequest from it. The generic RegisterReceiptRequest<TReceipt>
 * narrows Data to one receipt type for the per-type request classes. Every constructor ends in the
 * public (externalId, ReceiptBase) one, which passes to RegisterRequest, where a null receipt
 * throws.
 */
using System;

namespace WellaLio.Core.Data
{
    public class RegisterReceiptRequest<TReceipt> : RegisterReceiptRequest
        where TReceipt : ReceiptBase
    {
        /// <summary>
        /// The generic constructors accept any ReceiptBase, so TReceipt is not checked here. A
        /// receipt of another type fails only later, when Data's cast throws InvalidCastException.
        /// </summary>
        public RegisterReceiptRequest(ReceiptBase receipt)
            : this(null, receipt)
        {
        }

        public RegisterReceiptRequest(ID externalId, ReceiptBase receipt)
            : base(externalId, receipt)
        {
        }

        public new TReceipt Data => (TReceipt)base.Data;
    }

    public class RegisterReceiptRequest : RegisterRequest
    {
        public RegisterReceiptRequest(CashRegisterReceipt receipt)
            : this(null, receipt)
        {
        }

        /// <summary>
        /// The cast to ReceiptBase selects the (externalId, ReceiptBase) overload. Without it, the
        /// call would resolve to this same constructor.
        /// </summary>
        public RegisterReceiptRequest(ID externalId, CashRegisterReceipt receipt)
            : this(externalId, (ReceiptBase)receipt)
        {
        }

        public RegisterReceiptRequest(ParagonReceipt receipt)
            : this(null, receipt)
        {
        }

        public RegisterReceiptRequest(ID externalId, ParagonReceipt receipt)
            : this(externalId, (ReceiptBase)receipt)
        {
        }

        public RegisterReceiptRequest(InvoiceReceipt receipt)
            : this(null, receipt)
        {
        }

        public RegisterReceiptRequest(ID externalId, InvoiceReceipt receipt)
            : this(externalId, (ReceiptBase)receipt)
        {
        }

        public RegisterReceiptRequest(InvoiceParagonReceipt receipt)
            : this(null, receipt)
        {
        }

        public RegisterReceiptRequest(ID externalId, InvoiceParagonReceipt receipt)
            : this(externalId, (ReceiptBase)receipt)
        {
        }

        public RegisterReceiptRequest(InvalidReceipt receipt)
            : this(null, receipt)
        {
        }

        public RegisterReceiptRequest(ID externalId, InvalidReceipt receipt)
            : this(externalId, (ReceiptBase)receipt)
        {
        }

        public RegisterReceiptRequest(DepositReceipt receipt)
            : this(null, receipt)
        {
        }

        public RegisterReceiptRequest(ID externalId, DepositReceipt receipt)
            : this(externalId, (ReceiptBase)receipt)
        {
        }

        public RegisterReceiptRequest(WithdrawReceipt receipt)
            : this(null, receipt)
        {
        }

        public RegisterReceiptRequest(ID externalId, WithdrawReceipt receipt)
            : this(externalId, (ReceiptBase)receipt)
        {
        }

        protected RegisterReceiptRequest(ReceiptBase receipt)
            : this(null, receipt)
        {
        }

        public RegisterReceiptRequest(ID externalId, ReceiptBase receipt)
            : base(externalId, receipt)
        {
        }

        public new ReceiptBase Data => (ReceiptBase)base.Data;

        /// <summary>
        /// Both ids and the request date come from the caller. The header also receives the
        /// organization unit's registration-exception flag.
        /// </summary>
        public ReceiptRegistrationRequest CreateRegistrationRequest(SWID swId, Guid id, ReceiptNumber receiptNumber, DateTimeOffset requestDate, Subject subject)
        {
            if (swId == null) throw new ArgumentNullException(App.Text.StringTable.GetString040());
            if (subject == null) throw new ArgumentNullException(App.Text.StringTable.GetString283());

            // Each call makes a new Guid for the header, separate from the id parameter, which
            // becomes the request's own id.
            var reqId = Guid.NewGuid();

            // Subject.Identity and its OrganizationUnit are read without null checks, so both must
            // be set.
            var registrationException = subject.Identity.OrganizationUnit.HasRegistrationException;

            var reqHeader = new ReceiptRegistrationRequestHeader(requestDate, swId, reqId, registrationException);
            // The receipt type decides how the request data is built, using the same requestDate
            // as the header.
            var reqData = Data.CreateRequestReceipt(requestDate, receiptNumber, subject);

            return new ReceiptRegistrationRequest(id, ExternalId, reqHeader, reqData);
        }
    }
}
