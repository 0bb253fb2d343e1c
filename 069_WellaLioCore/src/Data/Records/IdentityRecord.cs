/*
 * Stores an identity with its creation date; the DIC comes from the identity itself and the
 * cash-register code from its organization unit. A null identity is rejected in the constructor,
 * so these lookups need no null check on Identity.
 */
using System;

namespace WellaLio.Core.Data.Records
{
    public sealed class IdentityRecord : CashRegisterRecord
    {
        #region Fields

        private readonly DateTimeOffset createDateField;
        private readonly Identity identityField;

        #endregion

        #region Constructors

        public IdentityRecord(DateTimeOffset createDate, Identity identity)
        {
            createDateField = createDate;
            identityField = identity ?? throw new ArgumentNullException(nameof(identity));
        }

        #endregion

        #region Public properties

        public override DateTimeOffset CreateDate
        {
            get { return createDateField; }
        }

        public Identity Identity
        {
            get { return identityField; }
        }

        #endregion

        #region Public methods

        public override TaxNumber GetDIC()
        {
            return this.Identity.DIC;
        }

        public override ORPCode GetCashRegisterCode()
        {
            // IdentityRecordFilter reads the same path when matching by code.
            return this.Identity.OrganizationUnit.CashRegisterCode;
        }

        #endregion
    }
}
