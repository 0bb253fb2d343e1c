/*
 * A receipt-data validator whose strategy keeps the base configuration and then adds every rule
 * set, shared through one static instance.
 */
using FluentValidation.Internal;
using WellaLio;
using Utilities;

namespace App.ValidationRules;

internal sealed class AllRuleSetsValidator : ReceiptRegistrationRequestValidator
{
    protected override void ConfigureValidationStrategy(ValidationStrategy<ReceiptRegistrationRequestReceiptData> strategy)
    {
        base.ConfigureValidationStrategy(strategy);
        strategy.IncludeAllRuleSets();
    }

    internal static readonly AllRuleSetsValidator Instance = new();
}
