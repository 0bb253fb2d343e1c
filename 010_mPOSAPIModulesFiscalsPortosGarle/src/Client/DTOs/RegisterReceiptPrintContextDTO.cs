/*
 * Carries the printer name and optional print options sent with a receipt registration, built from
 * the core print context.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class RegisterReceiptPrintContextDTO
    {
        public RegisterReceiptPrintContextDTO()
        { }

        public RegisterReceiptPrintContextDTO(WellaLio.Core.Printing.RegisterReceiptPrintContext printContext)
        {
            if(printContext is null)
                throw new ArgumentNullException(nameof(printContext));

            this.PrinterName = printContext.PrinterName;
            // Null options stay null; the options key has no Required setting, so it may be absent
            // or null.
            this.Options = printContext.Options?.ToDictionary();
        }

        [JsonProperty("printerName", Required = Required.Always)]
        public string PrinterName { get; set; }
        [JsonProperty("options")]
        public Dictionary<string, string> Options { get; set; }
    }
}
