/*
 * Adds a FluentValidation rule for string properties that rejects null, empty and whitespace-only
 * values and reports a fixed message when it fails.
 */
using FluentValidation;

// ReSharper disable once CheckNamespace
namespace FluentValidation;

internal static class WellaLioApiApplicationContractsValidationIRuleBuilderOptionsExtensions
{
    public static IRuleBuilderOptions<T, string> NotNullNorWhiteSpace<T>(this IRuleBuilder<T, string> ruleBuilder)
    {
        if (ruleBuilder == null)
            throw new ArgumentNullException(nameof(ruleBuilder));

        // The three-argument Must overload is used with the instance and context discarded, so
        // only the value decides.
        return ruleBuilder
            .Must((_, value, _) => !string.IsNullOrWhiteSpace(value))
            .WithMessage("Hodnota nesmie byť prázdna ani obsahovať netlačiteľné znaky.");
    }
}
