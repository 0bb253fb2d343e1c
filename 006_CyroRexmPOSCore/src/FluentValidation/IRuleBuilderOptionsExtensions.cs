using CyroRex.mPOS.Core;
using CyroRex.mPOS.Core.Validation;
using CyroRex.mPOS.Core.Validators;

namespace FluentValidation
{
    /// <summary>
    /// Extensions methods for <see cref="IRuleBuilderOptions{T,TProperty}"/>.
    /// </summary>
    public static class IRuleBuilderOptionsExtensions
    {
        /// <summary>
        /// Adds a predefined validation constraint.
        /// </summary>
        /// <typeparam name="T">Type of object being validated</typeparam>
        /// <typeparam name="TProperty">Type of property being validated</typeparam>
        /// <param name="rule">The current rule</param>
        public static IRuleBuilderOptions<T, TProperty> WithErrorCode<T, TProperty>(this IRuleBuilderOptions<T, TProperty> rule,
            ValidationConstraints constraint)
        {
            // The code travels as FluentValidation custom state, not through its built-in error
            // code; the validator reads it only as the enum.
            return rule.WithState(x => constraint);
        }
    }
}
