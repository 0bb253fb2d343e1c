/*
 * Stores a seller as an id string with its id type, and rebuilds the matching id object from that
 * type.
 */
using System;
using WellaLio.Core.Data;

namespace WellaLio.Storage.DTOs
{
    internal sealed class SellerDTO
    {
        public SellerDTO()
        {
            
        }

        public SellerDTO(Seller seller)
        {
            if (seller == default(Seller))
            {
                throw new ArgumentNullException(nameof(seller));
            }

            Id = seller.Id;
            Type = seller.Type;
        }

        public string Id { get; set; }

        public SellerIdType Type { get; set; }

        public Seller ToSeller()
        {
            // The stored Type decides how Id is read back, so a wrong Type rebuilds the wrong kind
            // of id.
            switch (Type)
            {
                case SellerIdType.DIC:
                    // A DIC-typed id is rebuilt through DistinguishedNameParts.
                    return new Seller(new DistinguishedNameParts(Id));
                case SellerIdType.ICDPH:
                    return new Seller(new ICDPH(Id));
                // Any type value without a case here throws, including values added to
                // SellerIdType later.
                default:
                    throw new NotImplementedException($"Unknown seller id type '{Type}'");
            }
        }
    }
}
