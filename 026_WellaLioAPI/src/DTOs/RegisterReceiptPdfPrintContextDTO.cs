/*
 * Print context for PDF output. It adds optional PDF options and overrides the conversion so they
 * travel with the printer name.
 */
using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

public sealed class RegisterReceiptPdfPrintContextDTO : RegisterReceiptPrintContextDTO
{
    [JsonProperty()]
    public RegisterReceiptPdfPrintContextOptionsDTO? Options { get; set; } = null;

    public override RegisterReceiptPrintContext ToRegisterReceiptPrintContext()
    {
        // Without Options the resulting context receives null options.
        PdfPrintingOptions? options = Options?.ToPrintingOptions();

        return new RegisterReceiptPrintContext(PrinterName, options);
    }
}
