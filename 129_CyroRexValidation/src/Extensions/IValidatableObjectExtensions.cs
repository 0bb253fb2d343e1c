/*
 * Lets a self-validating object be checked without building a context, and turns a failing result
 * into a thrown ValidationException carrying the object as its model.
 */
using System;

namespace CyroRex.Validation.Extensions
{
    public static class IValidatableObjectExtensions
    {
        public static ValidationResult Validate(this IValidatableObject self)
        {
            if (self == null)
                throw new ArgumentNullException(nameof(self));

            // A fresh context is passed, so MemberName is left unset.
            var context = new ValidationContext();

            return self.Validate(context);
        }


        /// <exception cref="ValidationException">Validation failed.</exception>
        public static void ValidateAndThrow(this IValidatableObject self)
        {
            if (self == null)
                throw new ArgumentNullException(nameof(self));

            var validationResult = self.Validate();
            if (validationResult.HasErrors)
            {
                throw validationResult.ToValidationException(self);
            }
        }


        /// <exception cref="ValidationException">Validation failed.</exception>
        [Obsolete("Use ValidateAndThrow instead.")]
        public static void EnsureValidity(this IValidatableObject self)
        {
            // Forwards directly, so it behaves exactly like ValidateAndThrow.
            self.ValidateAndThrow();
        }
    }
}
