/*
 * Adds MustHasValue overloads for the start of a rule on an Optional property. Each sets
 * CascadeMode.Stop before the HasValue check, so a missing value ends the rule with that single
 * error.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using CyroRex.Settings;

namespace FluentValidation;

public static class IRuleBuilderInitialExtensions
{
    [PublicAPI]
    public static IRuleBuilderOptions<T, Optional<TProperty>> MustHasValue<T, TProperty>(
        this IRuleBuilderInitial<T, Optional<TProperty>> ruleBuilder
    )
    {
        return ruleBuilder
            .Cascade(CascadeMode.Stop)
            .Must(val => val.HasValue)
            .WithMessage("Value must be provided.");
    }

    [PublicAPI]
    public static IRuleBuilderOptions<T, Optional<TProperty>> MustHasValue<T, TProperty>(
        this IRuleBuilderInitial<T, Optional<TProperty>> ruleBuilder,
        Action<IRuleBuilderInitial<Optional<TProperty>, TProperty>> valueRuleBuilder
    )
    {
        // Because of the stop cascade, value rules added through ForValue run only when a value is
        // present.
        return ruleBuilder
            .Cascade(CascadeMode.Stop)
            .Must(val => val.HasValue)
            .WithMessage("Value must be provided.")
            .ForValue(valueRuleBuilder);
    }
}
