/*
 * Settings is a Meta that can check itself through an optional IValidator. The constructors only
 * choose the Meta passed to the base class and which validator to keep. Validate hands this object
 * and the context's member name to that validator.
 */
using System;

using CyroRex.Configuration;
using CyroRex.Validation;

namespace CyroRex.Portos.Configuration
{
    public class Settings : Meta, IValidatableObject
    {
        private readonly IValidator validator;

        public Settings()
        { }

        public Settings(IValidator validator)
            : this(new Meta(), validator)
        { }

        public Settings(IMeta meta)
            : this(meta, null)
        { }

        public Settings(IMeta meta, IValidator validator)
            : base(meta)
        {
            this.validator = validator;
        }

        public ValidationResult Validate(ValidationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // If no validator was given (the parameterless or meta-only constructors), the result
            // is always Success. Otherwise the validator's own result, even null, falls back to
            // Success.
            return validator?.Validate(this, context.MemberName) ?? ValidationResult.Success;
        }
    }
}
