/*
 * Validates a PLU ticket item. A name is always required, and an article category label only for
 * non-anonymous items. Special regulation must be null whenever the VAT rate differs from zero.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Validators;

public sealed class TicketItemPluValidator : BaseFluentValidator<TicketItemPlu>
{
    public static readonly TicketItemPluValidator Instance = new();

    public TicketItemPluValidator()
    {
        RuleFor(tp => tp.Name)
            .NotEmpty()
            .WithMessage(Resources.ValidationMessages.NotEmpty);

        RuleFor(tp => tp.ArticleCategoryLabel)
            .NotEmpty()
            .When(tp => !tp.IsAnonymous)
            .WithMessage(Resources.ValidationMessages.NotEmpty);

        When(c => c.VatInfo.Rate != (VatRate)0m, () =>
        {
            RuleFor(c => c.SpecialRegulation)
                .Null();
        });
    }
}
