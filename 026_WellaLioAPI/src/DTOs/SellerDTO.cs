/*
 * JSON form of a seller identifier and its type. ToSeller validates the DTO first and then wraps
 * Id in a DIC or ICDPH value according to Type.
 */
using Newtonsoft.Json;
using WellaLio.Validation;
using System;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public sealed class SellerDTO
{
    public SellerDTO()
    {

    }

    public SellerDTO(Seller seller)
    {
        if (seller == null) throw new ArgumentNullException(nameof(seller));

        Id = seller.Id;
        Type = seller.Type;
    }

    [JsonProperty(Required = Required.Always)]
    public string Id { get; set; }

    [JsonProperty(Required = Required.Always)]
    public SellerIdType Type { get; set; }

    public Seller ToSeller()
    {
        // EnsureValidity runs SellerDTOValidator, so Id is checked against the format of the
        // chosen type before any value object is constructed.
        Validator.EnsureValidity<SellerDTOValidator, SellerDTO>(this);

        // A Type other than DIC or ICDPH has no validator rule, passes validation, and reaches the
        // default arm, which throws InvalidOperationException.
        return Type switch
        {
            SellerIdType.DIC => new Seller(new DIC(Id)),
            SellerIdType.ICDPH => new Seller(new ICDPH(Id)),
            _ => throw new InvalidOperationException("Nepodporovaný typ identifikátora predávajúceho."),
        };
    }
}
