/*
 * Maps a seller between its JSON form and the Seller model; ToModel validates first, so the Id is
 * checked against the format of its declared type before a DIC or ICDPH is built.
 */
using WellaLio.Validation;
using Newtonsoft.Json;
using System;

namespace WellaLio.API.DTOs
{
  [JsonObject(MemberSerialization.OptIn)]
  public sealed class SellerDTO
  {
    public SellerDTO()
    {
    }

    public SellerDTO(Seller seller)
    {
      if (seller is null)
      {
        throw new ArgumentNullException(nameof(seller));
      }

      this.Id = (string)seller.Id;
      this.Type = seller.Type;
    }

    #nullable disable
    [JsonProperty(Required = Required.Always)]
    public string Id { get; set; }

    [JsonProperty(Required = Required.Always)]
    public SellerIdType Type { get; set; }
    #nullable restore

    public Seller ToModel()
    {
      Validator.EnsureValidity<SellerDTOValidator, SellerDTO>(this);

      // A Type outside DIC and ICDPH passes validation, since neither rule applies, and is
      // rejected here instead.
      return this.Type switch
      {
        SellerIdType.DIC => new(new DIC(this.Id)),
        SellerIdType.ICDPH => new(new ICDPH(this.Id)),
        _ => throw new InvalidOperationException("Nepodporovaný typ identifikátora predávajúceho.")
      };
    }
  }

  public sealed class SellerDTOValidator : FluentValidator<SellerDTO>
  {
    public static SellerDTOValidator Instance { get; } = new SellerDTOValidator();

    public SellerDTOValidator()
    {
      // Each rule runs only for its matching Type, so an Id is never checked against both formats.
      this.RuleFor(m => m.Id)
          .Must(DIC.IsValid)
          .When(m => m.Type == SellerIdType.DIC);

      this.RuleFor(m => m.Id)
          .Must(ICDPH.IsValid)
          .When(m => m.Type == SellerIdType.ICDPH);
    }
  }
}
