/*
 * Adds POS printing options to the print context: the optional options DTO becomes
 * PosPrintingOptions, or a fresh default instance when absent, and goes with the converted printer
 * name into the print context model.
 */
using Newtonsoft.Json;
using WellaLio.Core.Printing;

namespace WellaLio.API.DTOs
{
    public sealed class RegisterReceiptPosPrintContextDTO : RegisterReceiptPrintContextDTO
    {
        [JsonProperty]
        public RegisterReceiptPosPrintContextOptionsDTO Options { get; set; }

        /// <summary>
        /// Overrides the base conversion, which passes only the printer name.
        /// </summary>
        internal override RegisterReceiptPrintContext ToModel()
        {
            // A missing Options object yields new PosPrintingOptions(), so the model always
            // receives an options instance.
            var options = Options?.ToPrintingOptions() ?? new PosPrintingOptions();

            var result = new RegisterReceiptPrintContext(
                printerName: (PrinterName)PrinterName,
                printingOptions: options
            );

            return result;
        }
    }

    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public sealed class RegisterReceiptPosPrintContextOptionsDTO
    {
        [JsonProperty(Required = Required.Default)]
        public bool? OpenDrawer { get; set; }

        [JsonProperty(Required = Required.Default)]
        public bool? PrintLogo { get; set; }

        [JsonProperty(Required = Required.Default)]
        public byte? LogoMemoryAddress { get; set; }

        /// <summary>
        /// Copies the three nullable values as they are, so an omitted property stays null rather
        /// than becoming false or zero.
        /// </summary>
        internal PosPrintingOptions ToPrintingOptions()
        {
            var result = new PosPrintingOptions()
            {
                OpenDrawer = OpenDrawer,
                PrintLogo = PrintLogo,
                LogoMemoryAddress = LogoMemoryAddress,
            };

            return result;
        }
    }
}
