using FluentValidation;

namespace WellaLio.Validation;

/// <summary>
/// Rules over the WellaLio <see cref="Optional{T}"/> properties of the API's filters: presence, and rules of the inner value.
/// </summary>
public static class OptionalRuleBuilderExtensions
{
    public static IRuleBuilderOptions<T, Optional<TValue>> MustHasValue<T, TValue>(this IRuleBuilder<T, Optional<TValue>> ruleBuilder) =>
        ruleBuilder.Must(value => value.HasValue).WithMessage("Value must be provided.");

    /// <summary>
    /// The value rules run only when a value is present (the presence check stops the chain).
    /// </summary>
    public static IRuleBuilderOptions<T, Optional<TValue>> MustHasValue<T, TValue>(this IRuleBuilderInitial<T, Optional<TValue>> ruleBuilder,
        Action<IRuleBuilderInitial<Optional<TValue>, TValue>> valueRules) =>
        ruleBuilder.Cascade(CascadeMode.Stop).MustHasValue().ForValue(valueRules);

    /// <summary>
    /// The rules are applied to the inner value.
    /// </summary>
    public static IRuleBuilderOptions<T, Optional<TValue>> ForValue<T, TValue>(this IRuleBuilder<T, Optional<TValue>> ruleBuilder,
        Action<IRuleBuilderInitial<Optional<TValue>, TValue>> valueRules) =>
        ruleBuilder.ChildRules(validator => valueRules(validator.RuleFor(m => m.Value)));
}
