/*
 * Validates a text print request. Text is required only when no cash register code is given, every
 * character must pass ReceiptText, and a given code must pass ORPCode.
 */
using System;
using System.Globalization;
using FluentValidation;
using WellaLio.Resources;
using WellaLio.Validation;

namespace WellaLio.API.DTOs
{
    public sealed class TextPrintContextDTOValidator : FluentValidator<TextPrintContextDTO>
    {
        public static TextPrintContextDTOValidator Instance { get; } = new();


        public TextPrintContextDTOValidator()
        {
            RuleFor(m => m.Text)
                .NotEmpty()
                .When(m => m.CashRegisterCode is null);

            RuleFor(m => m.Text)
                .Must(ReceiptText.IsValid)
                .WithMessage(m => CreateForbiddenCharacterMessage(m.Text))
                .When(m => m.Text is not null);

            RuleFor(m => m.CashRegisterCode)
                .Must(ORPCode.IsValid)
                .When(m => m.CashRegisterCode is not null);
        }


        /// <summary>
        /// Reports the first character that ReceiptText rejects by its numeric code and position,
        /// so a rejected character 7 at index 2 gives the arguments 7 and 2. An index of -1 means
        /// no such character was found, and then no message can be built.
        /// </summary>
        private static string CreateForbiddenCharacterMessage(string text)
        {
            var index = text.FirstIndexWhere(c => !ReceiptText.IsValid(c));

            if (index == -1)
                throw new InvalidOperationException("Validation message could not be composed.");

            var message = string.Format(
                CultureInfo.InvariantCulture,
                ValidationMessages.TextContainsForbiddenCharacterOnIndexFormat,
                (int)text[index],
                index);

            return message;
        }
    }
}
