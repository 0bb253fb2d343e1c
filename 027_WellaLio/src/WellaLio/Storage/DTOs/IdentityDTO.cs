/*
 * Maps an Identity to strings for its tax identifiers and corporate name, with optional nested
 * DTOs for the organization unit and physical address. ToIdentity rebuilds the nested parts first,
 * then builds an IdentityInfo from the converted strings and wraps it in a new Identity.
 */
#nullable enable

using System;
using WellaLio.Core.Data;

namespace WellaLio.Storage.DTOs;

internal sealed class IdentityDTO
{
    public IdentityDTO()
    {
    }
    public IdentityDTO(Identity model)
    {
        if (model is null)
        {
            throw (new ArgumentNullException(nameof(model)));
        }

        this.CorporateBodyFullName = (string)model.CorporateBodyFullName;
        this.DIC = (string)model.DIC;
        this.ICDPH = (string)model.ICDPH;
        this.ICO = (string)model.ICO;

        // Nested parts are created only when present, so a null unit or address stays null and
        // ToIdentity passes null on.
        if (model.OrganizationUnit is not null)
        {
            this.OrganizationUnit = new IdentityOrganizationUnitDTO(model.OrganizationUnit);
        }

        if (model.PhysicalAddress is not null)
        {
            this.PhysicalAddress = new IdentityPhysicalAddressDTO(model.PhysicalAddress);
        }
    }

    public string? DIC { get; set; }
    public string? ICDPH { get; set; }
    public string? ICO { get; set; }
    public string? CorporateBodyFullName { get; set; }
    public IdentityOrganizationUnitDTO? OrganizationUnit { get; set; }
    public IdentityPhysicalAddressDTO? PhysicalAddress { get; set; }

    public Identity ToIdentity()
    {
        var orgUnit = this.OrganizationUnit?.ToIdentityOrganizationUnit();
        var address = this.PhysicalAddress?.ToIdentityPhysicalAddress();

        // DIC is converted to DistinguishedNameParts for the constructor, while VAT registration
        // and ICO are set through the object initializer after it runs.
        var info = new IdentityInfo((DistinguishedNameParts)this.DIC, (CorporateBodyFullName)this.CorporateBodyFullName, orgUnit, address)
        {
            VatRegistration = (ICDPH)this.ICDPH,
            ICO = (ICO)this.ICO,
        };

        return (new Identity(info));
    }
}
