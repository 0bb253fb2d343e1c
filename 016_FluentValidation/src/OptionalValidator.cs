/*
 * Validates an Optional<TValue> with rules that come entirely from a callback given at
 * construction; the PreValidate, Validate and CreateDescriptor overrides pass straight through to
 * AbstractValidator.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Diagnostics;
using FluentValidation.Results;
using CyroRex.Settings;

namespace FluentValidation;

[SuppressMessage("ReSharper", "RedundantOverriddenMember")]
internal class OptionalValidator<TValue> : AbstractValidator<Optional<TValue>>
{
    public OptionalValidator(Action<AbstractValidator<Optional<TValue>>> builder)
    {
        if (builder == null)
        {
            ThrowHelper.ThrowArgumentNullException(nameof(builder));
        }

        // Passing this lets the callback add RuleFor rules to the new instance before it is used.
        builder.Invoke(this);
    }

    protected override bool PreValidate(ValidationContext<Optional<TValue>> context, ValidationResult result)
    {
        return base.PreValidate(context, result);
    }

    public override ValidationResult Validate(ValidationContext<Optional<TValue>> context)
    {
        return base.Validate(context);
    }

    public override IValidatorDescriptor CreateDescriptor()
    {
        return base.CreateDescriptor();
    }
}
