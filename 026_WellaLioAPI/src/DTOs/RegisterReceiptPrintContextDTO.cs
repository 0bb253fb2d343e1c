/*
 * Base print context with a required printer name; subclasses override the conversion to attach
 * their printing options.
 */
using WellaLio.API.Validators;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public class RegisterReceiptPrintContextDTO
{
    [JsonProperty(Required = Required.Always)]
    [PrinterName]
    public string PrinterName { get; set; }

    /// <summary>
    /// The base version builds a context from the printer name alone.
    /// </summary>
    public virtual RegisterReceiptPrintContext ToRegisterReceiptPrintContext() => new(PrinterName);
}
