/*
 * No-op validators for the CyroRex.Validation interfaces. Every Validate overload returns
 * ValidationResult.Success whatever the model or property name, null included, so callers get a
 * validator object that never reports a failure.
 */
using CyroRex.Validation;

namespace CyroRex.Portos.Core.Validators
{
    internal sealed class NullValidator : IValidator
    {
        public ValidationResult Validate(object model)
        {
            return ValidationResult.Success;
        }

        public ValidationResult Validate(object model, string propertyName)
        {
            return ValidationResult.Success;
        }

        /// <summary>
        /// The class holds no state, so one shared instance serves every caller.
        /// </summary>
        internal static readonly NullValidator Instance = new NullValidator();
    }

    internal sealed class NullValidator<T> : IValidator<T>
    {
        public ValidationResult Validate(T model)
        {
            return ValidationResult.Success;
        }

        public ValidationResult Validate(T model, string propertyName)
        {
            return ValidationResult.Success;
        }

        public ValidationResult Validate(object model)
        {
            return ValidationResult.Success;
        }

        public ValidationResult Validate(object model, string propertyName)
        {
            return ValidationResult.Success;
        }

        /// <summary>
        /// A static field in a generic class exists once per closed type, so each T has its own
        /// Instance.
        /// </summary>
        internal static readonly NullValidator<T> Instance = new NullValidator<T>();
    }
}
