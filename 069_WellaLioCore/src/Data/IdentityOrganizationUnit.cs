namespace WellaLio.Core.Data
{
    using System;
    using App.Text;

    /// <summary>
    /// Represents organization unit in which the cash register operates.
    /// </summary>
    public sealed class IdentityOrganizationUnit
    {
        #region Private Fields

        /// <summary>
        /// Only the cash register code is checked for null; name and address may be null, subject
        /// to the type rules in the constructor.
        /// </summary>
        private readonly ORPCode qh;
        private readonly CashRegisterType qi;
        private readonly Boolean qj;
        private readonly IdentityOrganizationUnitName qk;
        private readonly IdentityPhysicalAddress ql;

        #endregion

        #region Construction and Initialization

        /// <summary>
        /// Initializes instance <see cref="IdentityOrganizationUnit" /> class.
        /// </summary>
        /// <param name="cashRegisterCode">Cahs register code (kód PPZ).</param>
        /// <param name="cashRegisterType">Cash register type (typ PPZ).</param>
        /// <param name="hasRegistrationException">Has registration exception (formulár má výnimku pre registráciu).</param>
        /// <param name="address">Fyzická adresa prevádzkovej jednotky. Povinný pri pokladnici alebo internetovej pokladnici.</param>
        public IdentityOrganizationUnit(ORPCode cashRegisterCode, CashRegisterType cashRegisterType, Boolean hasRegistrationException, IdentityPhysicalAddress address)
            : this (cashRegisterCode, cashRegisterType, hasRegistrationException, organizationUnitName: null, address)
        {
        }

        /// <summary>
        /// Initializes instance <see cref="IdentityOrganizationUnit" /> class.
        /// </summary>
        /// <param name="cashRegisterCode">Cahs register code (kód PPZ).</param>
        /// <param name="cashRegisterType">Cash register type (typ PPZ).</param>
        /// <param name="hasRegistrationException">Has registration exception (formulár má výnimku pre registráciu).</param>
        /// <param name="organizationUnitName">Názov prevádzkovej jednotky. Prípustná voľba z číselníka Ministerstva financií Slovenskej republiky.</param>
        /// <param name="address">Fyzická adresa prevádzkovej jednotky. Povinný pri pokladnici alebo internetovej pokladnici.</param>
        public IdentityOrganizationUnit(ORPCode cashRegisterCode, CashRegisterType cashRegisterType, Boolean hasRegistrationException, IdentityOrganizationUnitName organizationUnitName, IdentityPhysicalAddress address)
        {
            this.qh = cashRegisterCode ?? throw new ArgumentNullException(nameof(cashRegisterCode));
            this.qi = cashRegisterType;
            this.qj = hasRegistrationException;
            // The name is optional and stored as given, with no check against any list.
            this.qk = organizationUnitName;

            // A Standard register must carry an address, while a Portable one must not; other types
            // accept either.
            if (cashRegisterType == CashRegisterType.Standard && address == null)
            {
                throw new ArgumentNullException(nameof(address));
            }

            // Passing an address for a Portable register is rejected rather than silently dropped.
            if (cashRegisterType == CashRegisterType.Portable && address != null)
            {
                throw new ArgumentException(StringTable.GetString110(), nameof(address));
            }

            this.ql = address;
        }

        /// <summary>
        /// Initializes instance <see cref="IdentityOrganizationUnit" /> class.
        /// </summary>
        /// <param name="unit">The organization unit to copy.</param>
        public IdentityOrganizationUnit(IdentityOrganizationUnit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException(nameof(unit));
            }

            // The code and address are deep-copied so later changes to the source unit cannot
            // reach the copy; the name is shared by reference.
            this.qh = unit.CashRegisterCode?.DeepClone();
            this.qi = unit.CashRegisterType;
            this.qj = unit.HasRegistrationException;
            this.qk = unit.OrganizationUnitName;
            // Null stays null, since a Portable unit has no address.
            this.ql = unit.PhysicalAddress?.CreateCopy();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets cash register code (kód PPZ).
        /// </summary>
        public ORPCode CashRegisterCode => this.qh;

        /// <summary>
        /// Gets the cash register type.
        /// </summary>
        public CashRegisterType CashRegisterType => this.qi;

        /// <summary>
        /// Gets whether the registration has an exception (formulár má výnimku pre registráciu).
        /// </summary>
        public bool HasRegistrationException => this.qj;

        /// <summary>
        /// Gets the name of the organization unit.
        /// </summary>
        public IdentityOrganizationUnitName OrganizationUnitName => this.qk;

        /// <summary>
        /// Gets the physical address of the organization unit.
        /// </summary>
        public IdentityPhysicalAddress PhysicalAddress => this.ql;

        #endregion

        #region Private Methods

        /// <summary>
        /// Used where a separate copy must be owned, such as when copying a physical address
        /// holder.
        /// </summary>
        internal IdentityOrganizationUnit CreateCopy()
        {
            return new IdentityOrganizationUnit(this);
        }

        #endregion
    }
}
