/*
 * Carries the text, content flags and optional cash register code of a nonfiscal print request,
 * validates them, and converts them to and from TextPrintContext. Flags travel as an array of enum
 * names rather than as one combined value. When text is rejected, the validator composes an error
 * naming the first rejected character's numeric code and its index.
 */
using CommunityToolkit.Diagnostics;

using FluentValidation;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using WellaLio.Resources;
using WellaLio.Validation;

using System;
using System.Globalization;

namespace WellaLio.API.DTOs
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class TextPrintContextDTO
    {
        public TextPrintContextDTO()
        {
            // Text starts empty, so a request without text still holds a non-null string.
            Text = string.Empty;
        }

        public TextPrintContextDTO(TextPrintContext context)
        {
            Guard.IsNotNull(context, nameof(context));

            Text = context.Text;
            // The combined flags value is turned into a list of individual flags, each of which
            // StringEnumConverter writes as its name.
            ContentFlags = context.ContentFlags.ToFlagList().ToArray();
            CashRegisterCode = context.CashRegisterCode;
        }

        [JsonProperty]
        public string Text { get; set; }

        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public NonfiscalReceiptContentFlags[]? ContentFlags { get; set; }

        /// <summary>
        /// Kod registracne pokladnice.
        /// </summary>
        [JsonProperty]
        public string? CashRegisterCode { get; set; }

        public TextPrintContext ToTextPrintContext()
        {
            // Missing flags mean None; otherwise the listed flags are combined back into one
            // value.
            var flags = (ContentFlags == null) ? NonfiscalReceiptContentFlags.None :
                ContentFlags.FromFlagList<NonfiscalReceiptContentFlags>();

            return new TextPrintContext((ReceiptText)Text, flags, (ORPCode)CashRegisterCode);
        }
    }

    public sealed class TextPrintContextDTOValidator : FluentValidator<TextPrintContextDTO>
    {
        public TextPrintContextDTOValidator()
        {
            // Text may be empty only when a cash register code is supplied; with no code, it must
            // be non-empty.
            When(m => m.CashRegisterCode == null, () =>
            {
                RuleFor(m => m.Text)
                    .NotEmpty();
            });

            // Every non-null text is checked, and the message is built only for a text that fails.
            When(m => m.Text != null, () =>
            {
                RuleFor(m => m.Text)
                    .Must(ReceiptText.IsValid)
                    .WithMessage(m => CreateForbiddenCharacterMessage(m.Text!));
            });

            When(m => m.CashRegisterCode != null, () =>
            {
                RuleFor(m => m.CashRegisterCode)
                    .Must(ORPCode.IsValid);
            });
        }

        private static string CreateForbiddenCharacterMessage(string text)
        {
            // Finds the first character that fails the per-character check. For example, if only
            // the third character is rejected, index is 2, and the message reports that
            // character's numeric code and 2.
            var index = text.FirstIndexWhere(c => !ReceiptText.IsValid(c));

            // A result of -1 means every character passed, so no position can be reported and an
            // exception is thrown instead.
            if (index == -1)
            {
                throw new InvalidOperationException("Validation message could not be composed.");
            }

            return string.Format(
                CultureInfo.InvariantCulture,
                ValidationMessages.TextContainsForbiddenCharacterOnIndexFormat,
                (int)text[index],
                index);
        }

        public static TextPrintContextDTOValidator Instance { get; } = new TextPrintContextDTOValidator();
    }
}
