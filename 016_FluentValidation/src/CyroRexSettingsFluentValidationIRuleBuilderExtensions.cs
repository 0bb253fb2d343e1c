/*
 * Lets rules on an Optional<TValue> property check the wrapped value. ForValue and SetValidator
 * each build an OptionalValidator with one rule on Optional.Value. ForValue wraps it in
 * OptionalPropertyValidator so the inner error message becomes the reported message, while
 * SetValidator attaches it as a child validator.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Diagnostics;
using JetBrains.Annotations;
using CyroRex.Settings;

namespace FluentValidation;

public static class CyroRexSettingsFluentValidationIRuleBuilderExtensions
{
    [PublicAPI]
    public static IRuleBuilderOptions<T, Optional<TValue>> ForValue<T, TValue>(
        this IRuleBuilder<T, Optional<TValue>> ruleBuilder,
        Action<IRuleBuilderInitial<Optional<TValue>, TValue>> builder
    )
    {
        if (builder == null)
        {
            ThrowHelper.ThrowArgumentNullException(nameof(builder));
        }

        // The callback runs at once inside the OptionalValidator constructor, so the caller's
        // value rules are configured here, once, and not on each validation.
        var validator = new OptionalPropertyValidator<T, TValue>(
            new OptionalValidator<TValue>(
                b =>
                {
                    var valueRule = b.RuleFor(m => m.Value);
                    builder.Invoke(valueRule);
                }
            )
        );

        return ruleBuilder.SetValidator(validator);
    }

    [PublicAPI]
    public static IRuleBuilderOptions<T, Optional<TProperty>> MustHasValue<T, TProperty>(
        this IRuleBuilder<T, Optional<TProperty>> ruleBuilder
    )
    {
        // Fails whenever HasValue is false; unlike the IRuleBuilderInitial overload, no cascade
        // mode is set here.
        return ruleBuilder
            .Must((_, val) => val.HasValue)
            .WithMessage("Value must be provided.");
    }

    [PublicAPI]
    public static IRuleBuilderOptions<T, Optional<TValue>> SetValidator<T, TValue>(
        this IRuleBuilder<T, Optional<TValue>> ruleBuilder,
        IValidator<TValue> validator,
        Func<Optional<TValue>, bool>? predicate = null
    )
    {
        Guard.IsNotNull(validator);

        // An instance method takes precedence over an extension, so this binds to the builder's
        // own SetValidator for a validator of Optional<TValue>.
        return ruleBuilder.SetValidator(
            new OptionalValidator<TValue>(
                b =>
                {
                    var valueRule = b.RuleFor(m => m.Value).SetValidator(validator);

                    if (predicate != null)
                    {
                        valueRule.When(predicate);
                    }
                }
            )
        );
    }
}
