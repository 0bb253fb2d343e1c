/*
 * Two variants of the receipt registration request validator differ only in which rules they run:
 * one adds every rule set, the other adds the rules declared outside any rule set. Each calls the
 * base hook first so its settings are kept, then adds its own option, and each is exposed as a
 * shared static Instance.
 */
using FluentValidation;
using FluentValidation.Internal;
using WellaLio.Core.Data;
using WellaLio;

namespace Adapters
{
    internal sealed class IncludeAllRuleSetsValidationStrategy : ReceiptRegistrationRequestValidator
    {
        internal static readonly IncludeAllRuleSetsValidationStrategy Instance = new IncludeAllRuleSetsValidationStrategy();

        protected override void ConfigureValidationStrategy(ValidationStrategy<ReceiptRegistrationRequestReceiptData> options)
        {
            base.ConfigureValidationStrategy(options);
            options.IncludeAllRuleSets();
        }
    }

    internal sealed class IncludeRulesNotInRuleSetValidationStrategy : ReceiptRegistrationRequestValidator
    {
        internal static readonly IncludeRulesNotInRuleSetValidationStrategy Instance = new IncludeRulesNotInRuleSetValidationStrategy();

        protected override void ConfigureValidationStrategy(ValidationStrategy<ReceiptRegistrationRequestReceiptData> options)
        {
            base.ConfigureValidationStrategy(options);
            options.IncludeRulesNotInRuleSet();
        }
    }
}
