/*
 * Validates API key input with FluentValidation: the name must be non-empty and at most 32
 * characters, a note is capped at 4096 characters only when present, and the user id must not be
 * Guid.Empty.
 */
using System;
using FluentValidation;
using Guid = System.Guid;

namespace CyroRex.Expose.Net.Licensing.ApiKeys;

public class CreateUpdateApiKeyDtoValidator : AbstractValidator<CreateUpdateApiKeyDto>
{
    public CreateUpdateApiKeyDtoValidator(CreateUpdateApiKeyDtoValidatorOptions? options = default)
    {
        RuleFor(m => m.Name)
            .NotEmpty()
            .MaximumLength(32);

        RuleFor(m => m.Note)
            .MaximumLength(4096)
            .When(m => m.Note is not null);

        RuleFor(m => m.UserId)
            .NotEqual(default(Guid));

        RuleFor(m => m.UserId)
            .NotEqual(default(Guid));

        // With no options, or options whose UserId is unset, any non-empty user id passes; when it
        // is set, the input's UserId must equal it.
        if (options is not null)
        {
            RuleFor(m => m.UserId)
                .Equal(options.UserId.Value)
                .When(_ => options.UserId.HasValue);
        }
    }
}
