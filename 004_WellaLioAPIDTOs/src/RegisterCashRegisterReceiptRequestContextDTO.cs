/*
 * Maps the print section of a receipt-registration request from JSON into a
 * RegisterReceiptPrintContext. The base DTO holds only the printer name. The email and POS
 * subclasses each add an options object and override ToModel to convert it, using default options
 * when it is absent. RegisterReceiptPrintContextDTOValidator checks the printer name in stages and
 * accepts only the Pos, Pdf and Email names.
 */
using FluentValidation;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
    public sealed class RegisterReceiptEmailPrintContextDTO : RegisterReceiptPrintContextDTO
    {
        [JsonProperty(Required = Required.Always)]
        public RegisterReceiptEmailPrintContextOptionsDTO Options { get; set; }

        public override RegisterReceiptPrintContext ToModel()
        {
            // A null Options becomes a default EmailPrintingOptions rather than a null reference
            // in the model.
            var options = Options?.ToPrintingOptions() ?? new EmailPrintingOptions();

            return new RegisterReceiptPrintContext(PrinterName, options);
        }
    }


    [JsonObject(MemberSerialization.OptIn)]
    public sealed class RegisterReceiptEmailPrintContextOptionsDTO
    {
        /// <summary>
        /// Required.Always makes the JSON reader reject a payload whose To is missing or null; the
        /// other three fields may be omitted and stay null.
        /// </summary>
        [JsonProperty(Required = Required.Always), System.ComponentModel.DataAnnotations.EmailAddress]
        public string To { get; set; }

        [JsonProperty(Required = Required.Default)]
        public string Subject { get; set; }

        [JsonProperty(Required = Required.Default)]
        public string Body { get; set; }

        [JsonProperty(Required = Required.Default)]
        public string RecipientDisplayName { get; set; }

        /// <summary>
        /// Copies the four fields one to one with no defaults, so an omitted Subject, Body or
        /// display name reaches EmailPrintingOptions as null.
        /// </summary>
        internal EmailPrintingOptions ToPrintingOptions()
        {
            return new EmailPrintingOptions
            {
                To = To,
                Subject = Subject,
                Body = Body,
                RecipientDisplayName = RecipientDisplayName
            };
        }
    }


    public sealed class RegisterReceiptPosPrintContextDTO : RegisterReceiptPrintContextDTO
    {
        /// <summary>
        /// Unlike the email variant, Options may be omitted here; ToModel then uses default POS
        /// options.
        /// </summary>
        [JsonProperty]
        public RegisterReceiptPosPrintContextOptionsDTO Options { get; set; }

        public override RegisterReceiptPrintContext ToModel()
        {
            var options = Options?.ToPrintingOptions() ?? new PosPrintingOptions();

            return new RegisterReceiptPrintContext(PrinterName, options);
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public sealed class RegisterReceiptPosPrintContextOptionsDTO
    {
        [JsonProperty(Required = Required.Default)]
        public bool? OpenDrawer { get; set; }

        [JsonProperty(Required = Required.Default)]
        public bool? PrintLogo { get; set; }

        [JsonProperty(Required = Required.Default)]
        public byte? LogoMemoryAddress { get; set; }

        /// <summary>
        /// The nullable values are passed through unchanged, so an omitted flag stays null in
        /// PosPrintingOptions instead of becoming false.
        /// </summary>
        internal PosPrintingOptions ToPrintingOptions()
        {
            return new()
            {
                OpenDrawer = OpenDrawer,
                PrintLogo = PrintLogo,
                LogoMemoryAddress = LogoMemoryAddress
            };
        }
    }


    [JsonObject(MemberSerialization.OptIn)]
    public class RegisterReceiptPrintContextDTO
    {
        [JsonProperty(Required = Required.Always), Validators.PrinterName]
        public string PrinterName { get; set; }

        /// <summary>
        /// The base context has no options, so only the printer name reaches the model; subclasses
        /// override this to add theirs.
        /// </summary>
        public virtual RegisterReceiptPrintContext ToModel()
        {
            return new RegisterReceiptPrintContext(PrinterName);
        }
    }

    public sealed class RegisterReceiptPrintContextDTOValidator : Validation.FluentValidator<RegisterReceiptPrintContextDTO>
    {
        /// <summary>
        /// Shared instance that each request-context validator plugs in through SetValidator.
        /// </summary>
        public static RegisterReceiptPrintContextDTOValidator Instance { get; } = new RegisterReceiptPrintContextDTOValidator();

        public RegisterReceiptPrintContextDTOValidator()
        {
            // CascadeMode.Stop halts at the first failing check. IsValid therefore screens the
            // name before the explicit PrinterName conversion in the last rule runs, and an empty
            // name yields one error, not three.
            RuleFor(m => m.PrinterName).Cascade(CascadeMode.Stop)
                .NotEmpty()
                .Must(PrinterName.IsValid)
                .Must(m => (PrinterName)m == PrinterName.Pos || (PrinterName)m == PrinterName.Pdf || (PrinterName)m == PrinterName.Email);
        }
    }
}
