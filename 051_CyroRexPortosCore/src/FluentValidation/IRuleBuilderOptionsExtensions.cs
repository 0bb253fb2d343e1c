using FluentValidation;
using CyroRex.Calrevo.Core.Validation;

namespace FluentValidation;

public static class IRuleBuilderOptionsExtensions
{
    public static IRuleBuilderOptions<T, TProperty> WithErrorCode<T, TProperty>(this IRuleBuilderOptions<T, TProperty> rule, ValidationConstraint constraint)
    {
        // The constraint is stored as the rule's custom state, from which the validator reads
        // the error code.
        return rule.WithState(x => constraint);
    }
}
