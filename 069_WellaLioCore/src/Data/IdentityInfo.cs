namespace WellaLio.Core.Data
{
    using System;

    /// <summary>
    /// Represents the identity block of the registering corporate body.
    /// </summary>
    public sealed class IdentityInfo
    {
        #region Private Fields

        /// <summary>
        /// Set once in the constructor and never null; the VAT number and ICO are the only parts
        /// that may change after construction.
        /// </summary>
        private readonly TaxNumber qb;
        /// <summary>
        /// Null means the body is not a VAT payer; IsTaxPayer reads this field alone.
        /// </summary>
        private VatNumber qc;
        private ICO qd;
        private readonly CorporateBodyFullName qe;
        private readonly IdentityOrganizationUnit qf;
        private readonly IdentityPhysicalAddress qg;

        #endregion

        #region Construction and Initialization

        /// <summary>
        /// Tax number, full name, organization unit and physical address are required and checked
        /// for null here; VAT number and ICO start as null.
        /// </summary>
        public IdentityInfo(TaxNumber dic, CorporateBodyFullName corporateBodyFullName, IdentityOrganizationUnit organizationUnit, IdentityPhysicalAddress physicalAddress)
        {
            // Each required argument is checked before assignment, so a failed check leaves no
            // half-built instance in use.
            this.qb = dic ?? throw new ArgumentNullException(nameof(dic));
            this.qe = corporateBodyFullName ?? throw new ArgumentNullException(nameof(corporateBodyFullName));
            this.qf = organizationUnit ?? throw new ArgumentNullException(nameof(organizationUnit));
            this.qg = physicalAddress ?? throw new ArgumentNullException(nameof(physicalAddress));
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the tax identification number.
        /// </summary>
        public TaxNumber TaxIdentification => this.qb;

        /// <summary>
        /// Gets or sets the VAT registration number.
        /// </summary>
        public VatNumber VatRegistration { get => this.qc; set => this.qc = value; }

        /// <summary>
        /// Gets or sets the ICO.
        /// </summary>
        public ICO ICO { get => this.qd; set => this.qd = value; }

        /// <summary>
        /// Gets the corporate body full name.
        /// </summary>
        public CorporateBodyFullName CorporateBodyFullName => this.qe;

        /// <summary>
        /// Gets the organization unit.
        /// </summary>
        public IdentityOrganizationUnit OrganizationUnit => this.qf;

        /// <summary>
        /// Gets the physical address.
        /// </summary>
        public IdentityPhysicalAddress PhysicalAddress => this.qg;

        /// <summary>
        /// Gets whether is tax payer.
        /// </summary>
        public bool IsTaxPayer => this.VatRegistration != null;

        #endregion
    }
}
