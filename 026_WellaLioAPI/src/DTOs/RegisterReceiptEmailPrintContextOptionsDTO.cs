/*
 * Holds the e-mail delivery settings of a receipt print request in JSON form and converts them to
 * and from the domain e-mail printing options. The recipient address is mandatory, while subject,
 * body and display name may be omitted.
 */
using System.ComponentModel.DataAnnotations;
using CommunityToolkit.Diagnostics;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public sealed class RegisterReceiptEmailPrintContextOptionsDTO
{
    public RegisterReceiptEmailPrintContextOptionsDTO() { }
    public RegisterReceiptEmailPrintContextOptionsDTO(EmailPrintingOptions options)
    {
        Guard.IsNotNull(options);

        // options.To is not a string, so it is cast on the way in; ToPrintingOptions assigns the
        // string back.
        To = (string)options.To;
        Subject = options.Subject;
        Body = options.Body;
        RecipientDisplayName = options.RecipientDisplayName;
    }

    /// <summary>
    /// Required.Always makes deserialization fail when To is absent or null. The EmailAddress
    /// format check belongs to data-annotation validation, not to the JSON reader.
    /// </summary>
    [JsonProperty(Required = Required.Always)]
    [EmailAddress]
    public string To { get; set; }

    [JsonProperty(Required = Required.Default)]
    public string Subject { get; set; }

    [JsonProperty(Required = Required.Default)]
    public string Body { get; set; }

    [JsonProperty(Required = Required.Default)]
    public string RecipientDisplayName { get; set; }

    internal EmailPrintingOptions ToPrintingOptions() =>
            new()
            {
                To = To,
                Subject = Subject,
                Body = Body,
                RecipientDisplayName = RecipientDisplayName,
            };
}
