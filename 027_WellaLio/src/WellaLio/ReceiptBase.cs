/*
 * Builds signed receipt registration requests from data held by a receipt subclass. The base class
 * keeps the cash register code and the header and footer texts. Subclasses supply the receipt
 * type, equality, hash code and ApplyTo. CreateRequestReceipt fills the request data from these
 * shared fields and the subject's identity, then calls ApplyTo. It then signs a PKP with the
 * subject's certificate, derives the OKP from that PKP, and validates before wrapping the result.
 */
using System;
using Messages;
using Utilities;
using WellaLio.Core.Data;

namespace WellaLio
{
    public abstract class ReceiptBase : RegistrationData
    {
        readonly ORPCode _cashRegisterCode;
        ReceiptText _headerText;
        ReceiptText _footerText;

        public abstract ReceiptType ReceiptType { get; }

        public override sealed ORPCode CashRegisterCode => _cashRegisterCode;

        public abstract override int GetHashCode();

        protected abstract void ApplyTo(ReceiptRegistrationRequestReceiptData data);

        protected abstract bool Equals(ReceiptBase other);

        protected ReceiptBase(ORPCode cashRegisterCode)
        {
            // The code is fixed at construction, so a receipt can never be tied to a null cash
            // register.
            _cashRegisterCode = cashRegisterCode ?? throw new ArgumentNullException(nameof(cashRegisterCode));
        }

        public ReceiptText HeaderText
        {
            get => _headerText;
            set => _headerText = value;
        }

        public ReceiptText FooterText
        {
            get => _footerText;
            set => _footerText = value;
        }

        public override sealed bool Equals(object obj)
        {
            // Only ReceiptBase instances reach the abstract typed Equals, so a null or unrelated
            // obj gives false without calling the subclass.
            return obj is ReceiptBase && Equals(obj as ReceiptBase);
        }

        public ReceiptRegistrationRequestReceipt CreateRequestReceipt(DateTimeOffset createDate, ReceiptNumber receiptNumber, Subject subject)
        {
            if (subject == null) throw new ArgumentNullException(paramName: nameof(subject));
            // The subject's cash register must match this receipt's, or the request is refused
            // before any data is built.
            if (subject.CashRegisterCode != CashRegisterCode)
            {
                throw new InvalidOperationException(Strings.Ry());
            }

            // The issue date is always set to the creation date given by the caller.
            var issueDate = createDate;
            var data = new ReceiptRegistrationRequestReceiptData()
            {
                IssueDate = issueDate,
                CreateDate = createDate,
                ReceiptNumber = receiptNumber,
                HeaderText = HeaderText?.Duplicate(),
                FooterText = FooterText?.Duplicate(),
                CashRegisterCode = CashRegisterCode,
                ReceiptType = ReceiptType,
            };

            ReceiptMapper.ApplyIdentity(data, subject.Identity);

            // ApplyTo runs before the PKP context is built, because that context reads data.Amount
            // from the filled-in data.
            ApplyTo(data);

            var pkpContext = new GeneratePKPReceiptContext(
                cashRegisterCode: CashRegisterCode,
                type: data.ReceiptType,
                number: receiptNumber,
                createdAt: data.CreateDate,
                amount: data.Amount);
            var pkp = SignedPayload.Create(context: new GeneratePKPContext(dic: subject.Identity.DIC, receipt: pkpContext), certificate: subject.Certificate);
            // The OKP is computed from the finished PKP, so it must come after signing.
            var okp = ReceiptFingerprint.Create(pkp);
            data.OKP = okp;
            data.PKP = pkp;

            // Validation runs only after every field, including PKP and OKP, has been set.
            data.ValidateAndThrow();

            var requestReceipt = new ReceiptRegistrationRequestReceipt(data);
            return requestReceipt;
        }
    }
}
