/*
 * Converts identity data into an Identity by wrapping each field in its value type. The optional
 * organization unit and physical address are handed to their own mapping extensions.
 */
using System;

namespace Utilities;

internal static class IdentityMapper
{
	internal static WellaLio.Core.Data.Identity ToIdentity(this WellaLio.Factories.IdentityData identityData, bool isElectronicOrganizationUnit)
	{
		if (identityData == null)
		{
			throw new ArgumentNullException("identityData");
		}
		WellaLio.CorporateBodyFullName corporateBodyFullName = new WellaLio.CorporateBodyFullName(identityData.CorporateBodyFullName);
		WellaLio.DIC dIC = new WellaLio.DIC(identityData.Dic);
		WellaLio.Identity.OrganizationUnitCType organizationUnit = identityData.OrganizationUnit;
		// A missing organization unit or address stays null instead of throwing, and the
		// electronic flag reaches only the unit mapping.
		WellaLio.IdentityOrganizationUnit orgUnit = ((organizationUnit != null) ? organizationUnit.ToOrganizationUnit(isElectronicOrganizationUnit) : null);
		WellaLio.Identity.PhysicalAddressCType physicalAddress = identityData.PhysicalAddress;
		WellaLio.IdentityPhysicalAddress physicalAddress2 = ((physicalAddress != null) ? physicalAddress.ToPhysicalAddress() : null);
		WellaLio.IdentityInfo parameter = new WellaLio.IdentityInfo(dIC, corporateBodyFullName, orgUnit, physicalAddress2);
		// ICDPH and ICO are set only when non-empty, so null and an empty string both leave them
		// unset.
		if (!string.IsNullOrEmpty(identityData.IcDph))
		{
			parameter.ICDPH = new WellaLio.ICDPH(identityData.IcDph);
		}
		if (!string.IsNullOrEmpty(identityData.Ico))
		{
			parameter.ICO = new WellaLio.ICO(identityData.Ico);
		}
		return new WellaLio.Identity(parameter);
	}
}
