/*
 * Adapts an OptionalValidator into one property validator, so a whole Optional-level validation
 * counts as one check that reports the inner validator's first error as its message.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Diagnostics;
using FluentValidation.Results;
using FluentValidation.Validators;
using CyroRex.Settings;

namespace FluentValidation;

[SuppressMessage("ReSharper", "NotAccessedField.Local")]
internal class OptionalPropertyValidator<T, TProperty> : PropertyValidator<T, Optional<TProperty>>
{
    private readonly OptionalValidator<TProperty> validator;
    /// <summary>
    /// Holds the result of the latest IsValid call on this instance, and GetDefaultMessageTemplate
    /// reads it, so IsValid must run first.
    /// </summary>
    private ValidationResult? lastValidationResult;

    public override string Name { get; } =
        $"OptionalPropertyValidator<{typeof(T)}, {typeof(TProperty)}>";

    public OptionalPropertyValidator([NotNull] OptionalValidator<TProperty> validator)
    {
        this.validator = validator ?? ThrowHelper.ThrowArgumentNullException<OptionalValidator<TProperty>>(nameof(validator));
    }

    public override bool IsValid(ValidationContext<T> context, Optional<TProperty> value)
    {
        var validationResult = this.validator.Validate(value);
        var result = validationResult.IsValid;

        this.lastValidationResult = validationResult;

        return result;
    }

    protected override string GetDefaultMessageTemplate(string errorCode)
    {
        // For example, if the inner rule failed with "Value must be provided.", that text becomes
        // the template; otherwise the generic text is used.
        return this.lastValidationResult?.IsValid == false
            ? this.lastValidationResult.Errors[0].ErrorMessage
            : "Value for property {PropertyName} is invalid."
            ;
    }
}
