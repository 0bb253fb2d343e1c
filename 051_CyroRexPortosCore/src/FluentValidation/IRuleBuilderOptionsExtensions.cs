using FluentValidation;
using CyroRex.Calrevo.Core.Validation;

namespace FluentValidation;

public static class IRuleBuilderOptionsExtensions
{
    public static IRuleBuilderOptions<T, TProperty> WithErrorCode<T, TProperty>(this IRuleBuilderOptions<T, TProperty> rule, ValidationConstraint constraint)
    {
        // Only the constraint's name is stored as the rule's custom state; the constraint object
        // itself is not kept.
        return rule.WithState(x => constraint.Name);
    }
}
