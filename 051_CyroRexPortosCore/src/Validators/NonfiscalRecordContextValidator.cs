/*
 * Requires a NonfiscalRecordContext to have a non-empty RecordBody and reports the shared NotEmpty
 * message on failure.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators
{
    public sealed class NonfiscalRecordContextValidator : BaseFluentValidator<NonfiscalRecordContext>
    {
        /// <summary>
        /// Shared ready-made instance; the public constructor still allows separate instances with
        /// the same rule.
        /// </summary>
        public static readonly NonfiscalRecordContextValidator Instance = new NonfiscalRecordContextValidator();

        public NonfiscalRecordContextValidator()
        {
            this.RuleFor(m => m.RecordBody).NotEmpty().WithMessage(Resources.ValidationMessages.NotEmpty);

        }
    }
}
