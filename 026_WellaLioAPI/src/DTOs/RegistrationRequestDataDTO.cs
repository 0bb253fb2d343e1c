/*
 * Abstract base carrying the cash register code taken from a receipt. Guard.IsNotNull throws
 * ArgumentNullException when the receipt is null.
 */
using CommunityToolkit.Diagnostics;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public abstract class RegistrationRequestDataDTO
{
    protected RegistrationRequestDataDTO()
    {

    }

    protected RegistrationRequestDataDTO(ReceiptBase receipt)
    {
        Guard.IsNotNull(receipt, nameof(receipt));

        CashRegisterCode = receipt.CashRegisterCode;
    }

    [JsonProperty(Required = Required.Always)]
    public string CashRegisterCode { get; set; }
}
