/*
 * Builds a domain delivery address from its DTO, carrying over only the postal code.
 */
using System.Collections.Generic;
using WellaLio;
using WellaLio.Core.Data;
using WellaLio.Factories;

namespace CollectionExtensions
{
    internal static class IdentityExtensions
    {
        internal static IdentityDeliveryAddress ToIdentityDeliveryAddress(this DeliveryAddressCType source)
        {
            return new IdentityDeliveryAddress(source.PostalCode);
        }
    }
}
