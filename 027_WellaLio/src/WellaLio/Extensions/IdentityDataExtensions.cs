/*
 * Turns deserialized identity XML data into a core Identity by wrapping its tax number and full
 * name, converting its organization unit and address, and attaching VAT and company numbers only
 * when they are present.
 */
using WellaLio.Core.Data;
using WellaLio.Factories;
using System;

namespace WellaLio.Extensions
{
    internal static class IdentityDataExtensions
    {
        internal static Identity ToIdentity(this IdentityHelper.IdentityData self, bool hasRegistrationException)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            var corporateBodyFullName = new CorporateBodyFullName(self.CorporateBodyFullName);
            var dic = new DIC(self.Dic);
            // Absent XML sections stay null here, and the registration-exception flag is handed to
            // the organization unit only.
            var organizationUnit = self.OrganizationUnit?.ToIdentityOrganizationUnit(hasRegistrationException);
            var physicalAddress = self.PhysicalAddress?.ToIdentityPhysicalAddress();

            var identityInfo = new IdentityInfo(dic, corporateBodyFullName, organizationUnit, physicalAddress);

            // A missing or empty IcDph leaves VatRegistration unset rather than wrapping an empty
            // string; Ico below follows the same rule.
            if(!string.IsNullOrEmpty(self.IcDph))
            {
                identityInfo.VatRegistration = new ICDPH(self.IcDph);
            }

            if (!string.IsNullOrEmpty(self.Ico))
            {
                identityInfo.ICO = new ICO(self.Ico);
            }
            
            return new Identity(identityInfo);
        }
    }
}
