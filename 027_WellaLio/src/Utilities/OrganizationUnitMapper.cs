/*
 * Maps an organization-unit record to an IdentityOrganizationUnit. It converts the cash register
 * code and type, keeps the name only when it is non-empty, and reuses the physical address mapper
 * when an address is present.
 */
using System;

namespace Utilities;

internal static class OrganizationUnitMapper
{
	/// <summary>
	/// The unit must be non-null because its properties are read at once; the identity mapper
	/// checks for null before calling.
	/// </summary>
	internal static WellaLio.Core.Data.IdentityOrganizationUnit ToOrganizationUnit(this WellaLio.Factories.OrganizationUnitCType organizationUnit, bool isElectronicOrganizationUnit)
	{
		WellaLio.ORPCode oRPCode = new WellaLio.ORPCode(organizationUnit.CashRegisterCode);
		WellaLio.CashRegisterType cashRegisterType = ToCashRegisterType(organizationUnit.CashRegisterType);
		WellaLio.IdentityOrganizationUnitName identityOrganizationUnitName = null;
		if (!string.IsNullOrEmpty(organizationUnit.OrganizationUnitName))
		{
			identityOrganizationUnitName = new WellaLio.IdentityOrganizationUnitName(organizationUnit.OrganizationUnitName);
		}
		WellaLio.Identity.PhysicalAddressCType physicalAddress = organizationUnit.PhysicalAddress;
		WellaLio.IdentityPhysicalAddress physicalAddress2 = ((physicalAddress != null) ? physicalAddress.ToPhysicalAddress() : null);
		return new WellaLio.IdentityOrganizationUnit(oRPCode, cashRegisterType, isElectronicOrganizationUnit, identityOrganizationUnitName, physicalAddress2);
	}

	/// <summary>
	/// Only STANDARD and PORTABLE have a mapping, and any other value throws
	/// NotImplementedException, so each new source value needs a case here.
	/// </summary>
	private static WellaLio.Core.Data.CashRegisterType ToCashRegisterType(WellaLio.Factories.CashRegisterTypeType source)
	{
		return source switch
		{
			WellaLio.Identity.CashRegisterTypeType.STANDARD => WellaLio.CashRegisterType.Standard, 
			WellaLio.Identity.CashRegisterTypeType.PORTABLE => WellaLio.CashRegisterType.Portable, 
			_ => throw new NotImplementedException(), 
		};
	}
}
