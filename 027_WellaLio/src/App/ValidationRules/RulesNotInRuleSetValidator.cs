/*
 * A receipt-data validator whose strategy keeps the base configuration and then also includes
 * rules declared outside any rule set, shared through one static instance.
 */
using FluentValidation.Internal;
using WellaLio;
using Utilities;

namespace App.ValidationRules;

internal sealed class RulesNotInRuleSetValidator : ReceiptRegistrationRequestValidator
{
    protected override void ConfigureValidationStrategy(ValidationStrategy<ReceiptRegistrationRequestReceiptData> strategy)
    {
        base.ConfigureValidationStrategy(strategy);
        strategy.IncludeRulesNotInRuleSet();
    }

    internal static readonly RulesNotInRuleSetValidator Instance = new();
}
