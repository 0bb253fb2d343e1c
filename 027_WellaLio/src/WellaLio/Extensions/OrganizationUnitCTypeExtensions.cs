/*
 * Maps a deserialized organization unit into the core type by converting its cash register code,
 * cash register type, optional name and optional address, and passing the caller's
 * registration-exception flag through unchanged.
 */
using WellaLio.Core.Data;
using WellaLio.Factories;
using System;

namespace WellaLio.Extensions
{
    internal static class OrganizationUnitCTypeExtensions
    {
        internal static IdentityOrganizationUnit ToIdentityOrganizationUnit(this IdentityHelper.OrganizationUnitCType self, bool hasRegistrationException)
        {
            var orpCode = new ORPCode(self.CashRegisterCode);
            var cashRegisterType = self.CashRegisterType.ToGarleLiaCashRegisterType();
            // Stays null when the XML name is missing or empty, so the unit is built without a
            // name instead of with an empty one.
            IdentityOrganizationUnitName unitName = null;

            if(!string.IsNullOrEmpty(self.OrganizationUnitName))
            {
                unitName = new IdentityOrganizationUnitName(self.OrganizationUnitName);
            }

            var residenceAddress = self.PhysicalAddress?.ToIdentityPhysicalAddress();

            return new IdentityOrganizationUnit(orpCode, cashRegisterType, hasRegistrationException, unitName, residenceAddress);
        }

        private static CashRegisterType ToGarleLiaCashRegisterType(this IdentityHelper.CashRegisterTypeType self)
        {
            switch (self)
            {
                case IdentityHelper.CashRegisterTypeType.STANDARD:
                    return CashRegisterType.Standard;

                case IdentityHelper.CashRegisterTypeType.PORTABLE:
                    return CashRegisterType.Portable;

                // Only STANDARD and PORTABLE are mapped; any other enum value aborts the whole
                // identity conversion with this exception.
                default:
                    throw new NotImplementedException("Unknown Cash Register Type.");
            }
        }
    }
}
