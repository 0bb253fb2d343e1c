/*
 * Carries the PDF printing options, which here hold only the drawer flag, and copies that flag to
 * and from the domain PdfPrintingOptions unchanged, including null.
 */
using CommunityToolkit.Diagnostics;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization.OptIn)]
public sealed class RegisterReceiptPdfPrintContextOptionsDTO
{
    public RegisterReceiptPdfPrintContextOptionsDTO() { }
    public RegisterReceiptPdfPrintContextOptionsDTO(PdfPrintingOptions options)
    {
        Guard.IsNotNull(options);

        OpenDrawer = options.OpenDrawer;
    }

    /// <summary>
    /// The flag is nullable so that an omitted value stays null rather than becoming false.
    /// </summary>
    [JsonProperty(Required = Required.Default)]
    public bool? OpenDrawer { get; set; } = null;

    internal PdfPrintingOptions ToPrintingOptions() => new() { OpenDrawer = OpenDrawer };
}
