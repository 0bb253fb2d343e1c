/*
 * Describes an identity: DIC, ICO, ICDPH, full name, organization unit and address, none of which
 * change after construction. One constructor maps an IdentityInfo onto these fields, and the other
 * copies an Identity. Both call DeepClone, Clone or CreateCopy on each part that is present rather
 * than storing the source's references, and leave missing parts null.
 */
using WellaLio.Core.Extensions;
using System;

namespace WellaLio.Core.Data {
	public sealed class Identity : IDeepCloneable<Identity> {
		private readonly TaxNumber _dic;
		private readonly ICO _ico;
		private readonly VatNumber _icdph;
		private readonly CorporateBodyFullName _corporateBodyFullName;
		private readonly IdentityOrganizationUnit _organizationUnit;
		private readonly IdentityPhysicalAddress _physicalAddress;


		public Identity(IdentityInfo info) {
			if (info == null)
				throw new ArgumentNullException(nameof(info));

			// The IdentityInfo names differ: TaxIdentification becomes DIC and VatRegistration
			// becomes ICDPH.
			_dic = info.TaxIdentification?.DeepClone();
			_ico = info.ICO?.DeepClone();
			_icdph = info.VatRegistration?.DeepClone();
			_corporateBodyFullName = (string)info.CorporateBodyFullName?.Clone();
			_organizationUnit = info.OrganizationUnit?.CreateCopy();
			_physicalAddress = info.PhysicalAddress?.CreateCopy();
		}
		public Identity(Identity identity) {
			if (identity == null)
				throw new ArgumentNullException(nameof(identity));

			_dic = identity.DIC?.DeepClone();
			_ico = identity.ICO?.DeepClone();
			_icdph = identity.ICDPH?.DeepClone();
			_corporateBodyFullName = (string)identity.CorporateBodyFullName?.Clone();
			_organizationUnit = identity.OrganizationUnit?.CreateCopy();
			_physicalAddress = identity.PhysicalAddress?.CreateCopy();
		}


		#region Properties

		public TaxNumber DIC {
			get { return _dic; }
		}
		public ICO ICO {
			get { return _ico; }
		}
		public VatNumber ICDPH {
			get { return _icdph; }
		}
		public CorporateBodyFullName CorporateBodyFullName {
			get { return _corporateBodyFullName; }
		}
		public IdentityOrganizationUnit OrganizationUnit {
			get { return _organizationUnit; }
		}
		public IdentityPhysicalAddress PhysicalAddress {
			get { return _physicalAddress; }
		}
		public bool IsTaxPayer {
			// Only an ICDPH value counts; an identity with just a DIC or ICO is not a taxpayer
			// here.
			get { return this.ICDPH != null; }
		}
		#endregion

		public Identity DeepClone() {
			return new Identity(this);
		}
		object IDeepCloneable.DeepClone() {
			return this.DeepClone();
		}
	}
}
