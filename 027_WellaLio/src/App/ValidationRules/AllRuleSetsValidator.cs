using FluentValidation.Internal;
using WellaLio;
using Utilities;

namespace App.ValidationRules;

/// <summary>
/// Receipt validator that runs every rule set as well as the rules that are in no rule set.
/// </summary>
internal sealed class AllRuleSetsValidator : ReceiptRegistrationRequestValidator
{
    private protected override void ConfigureRules(ValidationStrategy<ReceiptRegistrationRequestReceiptData> strategy)
    {
        base.ConfigureRules(strategy);
        strategy.IncludeAllRuleSets();
    }

    /// <summary>
    /// One shared instance serves all callers.
    /// </summary>
    internal static readonly AllRuleSetsValidator Instance = new();
}
