/*
 * Holds the base print context DTO, which requires a printer name in JSON and converts it to the
 * core print context model. Its validator accepts only non-empty names that pass
 * PrinterName.IsValid and equal the Pos, Pdf or Email printer.
 */
using FluentValidation;
using Newtonsoft.Json;
using WellaLio.API.Validators;
using WellaLio.Validation;
using WellaLio.Core.Printing;


namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    public class RegisterReceiptPrintContextDTO
    {
        [JsonProperty(Required = Required.Always)]
        [PrinterName]
        public string PrinterName { get; set; }

        /// <summary>
        /// Virtual so that subclasses such as the POS context can add printing options to the
        /// model.
        /// </summary>
        internal virtual RegisterReceiptPrintContext ToModel()
        {
            var result = new RegisterReceiptPrintContext(
                printerName: (PrinterName)PrinterName);

            return result;
        }
    }

    public sealed class RegisterReceiptPrintContextDTOValidator : FluentValidator<RegisterReceiptPrintContextDTO>
    {
        public static RegisterReceiptPrintContextDTOValidator Instance { get; } = new RegisterReceiptPrintContextDTOValidator();

        public RegisterReceiptPrintContextDTOValidator()
        {
            // StopOnFirstFailure makes the casts in the last Must run only on non-empty names that
            // IsValid has accepted.
            RuleFor(m => m.PrinterName)
                .Cascade(CascadeMode.StopOnFirstFailure).NotEmpty()
                .Must(PrinterName.IsValid)
                .Must(m => (PrinterName)m == PrinterName.Pos || (PrinterName)m == PrinterName.Pdf || (PrinterName)m == PrinterName.Email);
        }
    }
}
