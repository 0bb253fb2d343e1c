/*
 * Holds only the optional postal code of an IdentityDeliveryAddress and rebuilds the address from
 * it.
 */
#nullable enable

using System;
using WellaLio.Core.Data;

namespace WellaLio.Storage.DTOs;

internal sealed class IdentityDeliveryAddressDTO
{
    public IdentityDeliveryAddressDTO()
    {
    }
    public IdentityDeliveryAddressDTO(IdentityDeliveryAddress model)
    {
        if (model is null)
        {
            throw (new ArgumentNullException(nameof(model)));
        }

        // A null postal code is copied as null.
        PostalCode = model.PostalCode;
    }

    public string? PostalCode { get; set; }

    public IdentityDeliveryAddress ToIdentityDeliveryAddress()
    {
        return (new IdentityDeliveryAddress(PostalCode));
    }
}
