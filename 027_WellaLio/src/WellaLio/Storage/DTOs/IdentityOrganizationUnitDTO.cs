/*
 * Stores an organization unit as its cash register code and unit name strings, register type,
 * registration exception flag and an optional nested physical address. ToIdentityOrganizationUnit
 * rebuilds the address first, then converts the strings back to ORPCode and
 * IdentityOrganizationUnitName for the constructor.
 */
#nullable enable

using System;
using WellaLio.Core.Data;

namespace WellaLio.Storage.DTOs;

internal sealed class IdentityOrganizationUnitDTO
{
    public IdentityOrganizationUnitDTO()
    {
    }
    public IdentityOrganizationUnitDTO(IdentityOrganizationUnit model)
    {
        if (model is null)
        {
            throw (new ArgumentNullException(nameof(model)));
        }

        CashRegisterCode = (string)model.CashRegisterCode;
        this.CashRegisterType = model.CashRegisterType;
        HasRegistrationException = model.HasRegistrationException;
        OrganizationUnitName = (string)model.OrganizationUnitName;

        // The address DTO is made only when the model has an address; otherwise it stays null and
        // null is passed on rebuild.
        if (model.PhysicalAddress is not null)
        {
            this.PhysicalAddress = new IdentityPhysicalAddressDTO(model.PhysicalAddress);
        }
    }

    public string CashRegisterCode { get; set; } = null!;
    public CashRegisterType CashRegisterType { get; set; }
    public bool HasRegistrationException { get; set; }
    public string OrganizationUnitName { get; set; } = null!;
    public IdentityPhysicalAddressDTO? PhysicalAddress { get; set; }

    public IdentityOrganizationUnit ToIdentityOrganizationUnit()
    {
        var physicalAddress = this.PhysicalAddress?.ToIdentityPhysicalAddress();

        // The constructor order is code, type, exception flag, name, then address, which differs
        // from the property order.
        return (new IdentityOrganizationUnit((ORPCode)CashRegisterCode, this.CashRegisterType, HasRegistrationException, (IdentityOrganizationUnitName)OrganizationUnitName, physicalAddress));
    }
}
