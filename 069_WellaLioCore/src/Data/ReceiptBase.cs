/*
 * Base for receipt kinds that builds a signed registration request. CreateRequestReceipt checks
 * the subject, fills the shared fields and lets the subclass add its part through ApplyTo. It then
 * computes PKP from the finished data and the subject's certificate, and OKP from PKP. Subclasses
 * also supply the receipt type, hashing and typed equality.
 */
using System;
using Adapters;

namespace WellaLio.Core.Data
{
    public abstract class ReceiptBase : RegistrationData
    {
        /// <summary>
        /// Set once in the constructor and never null.
        /// </summary>
        private readonly ORPCode _cashRegisterCode;
        /// <summary>
        /// Header and footer may stay null; each one is passed to the request through Duplicate()
        /// only when it is set.
        /// </summary>
        private ReceiptText _headerText;
        private ReceiptText _footerText;

        protected ReceiptBase(ORPCode cashRegisterCode)
        {
            _cashRegisterCode = cashRegisterCode ?? throw new ArgumentNullException(nameof(cashRegisterCode));
        }

        /// <summary>
        /// Gets receipt type.
        /// </summary>
        public abstract ReceiptType ReceiptType { get; }

        public override sealed ORPCode CashRegisterCode => _cashRegisterCode;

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

        /// <summary>
        /// The type check guarantees a non-null ReceiptBase before the abstract typed Equals runs.
        /// </summary>
        public override sealed bool Equals(object obj)
        {
            return obj is ReceiptBase && Equals(obj as ReceiptBase);
        }

        public abstract override int GetHashCode();

        protected abstract void ApplyTo(ReceiptRegistrationRequestReceiptData data);

        protected abstract bool Equals(ReceiptBase other);

        public ReceiptRegistrationRequestReceipt CreateRequestReceipt(DateTimeOffset createDate, ReceiptNumber receiptNumber, Subject subject)
        {
            if (subject == null)
            {
                throw new ArgumentNullException(nameof(subject));
            }

            // The subject must belong to this receipt's cash register; otherwise an
            // InvalidOperationException is thrown.
            if (subject.Identity.OrganizationUnit.CashRegisterCode != CashRegisterCode)
            {
                throw new InvalidOperationException("Same Subject.Identity.OrganizationUnit.CashRegisterCode and receipt.CashRegisterCode required");
            }

            var issueDate = createDate;
            
            var data = new ReceiptRegistrationRequestReceiptData
            {
                IssueDate = issueDate,
                CreateDate = createDate,
                ReceiptNumber = receiptNumber,
                HeaderText = HeaderText?.Duplicate(),
                FooterText = FooterText?.Duplicate(),
                CashRegisterCode = CashRegisterCode,
                ReceiptType = ReceiptType
            };

            ReceiptTotals.ApplySubjectIdentity(data, subject.Identity);

            // ApplyTo runs after the shared fields are set and before signing, because the PKP
            // context reads data.ReceiptType and data.Amount as they stand after it.
            ApplyTo(data);

            var pkpContext = new GeneratePKPReceiptContext(CashRegisterCode, data.ReceiptType, receiptNumber, data.CreateDate, data.Amount);
            var pkp = ReceiptSignature.Create(new GeneratePKPContext(subject.Identity.DIC, pkpContext), subject.Certificate);
            // OKP is derived from PKP, so PKP must be created first.
            var okp = CashRegisterDesignation.Create(pkp);

            data.OKP = okp;
            data.PKP = pkp;

            var rec = new ReceiptRegistrationRequestReceipt(data);

            return rec;
        }
    }
}
