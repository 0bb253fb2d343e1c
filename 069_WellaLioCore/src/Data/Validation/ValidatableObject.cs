/*
 * Base for model objects that validate themselves through a validator supplied at construction,
 * which must not be null. Every check hands this instance to that validator. The outcome comes
 * back as a bool, a result, a ValidationException carrying the result, or an
 * InvalidOperationException without it.
 */
using System;
using WellaLio.Core.Validation;

namespace WellaLio.Validation
{
    public abstract class ValidatableObject : IValidatableObject
    {
        private readonly IValidator validator;

        protected IValidator Validator => this.validator;

        protected ValidatableObject(IValidator validator)
        {
            this.validator = validator ?? throw new ArgumentNullException(nameof(validator));
        }

        /// <summary>
        /// For copy constructors: the copy validates through the validator of the original.
        /// </summary>
        protected ValidatableObject(ValidatableObject original)
            : this((original ?? throw new ArgumentNullException(nameof(original))).validator)
        {
        }

        /// <summary>
        /// This class stores no result, so each call asks the validator again and sees the object's
        /// current state.
        /// </summary>
        public bool IsValid()
        {
            return this.Validator.Validate(this).IsValid;
        }

        public bool IsInvalid()
        {
            return !this.IsValid();
        }

        public ValidationResult Validate()
        {
            return this.Validator.Validate(this);
        }

        public void ValidateAndThrow()
        {
            var result = this.Validator.Validate(this);
            if (result.HasErrors)
            {
                throw new ValidationException("Object is not valid.", result, this);
            }
        }

        /// <summary>
        /// Unlike ValidateAndThrow, the exception thrown here carries no result or model, only a
        /// fixed message.
        /// </summary>
        protected void EnsureValidity()
        {
            var validationResult = this.Validator.Validate(this);
            if (validationResult.HasErrors)
            {
                throw new InvalidOperationException("Object is not valid.");
            }
        }

        ValidationResult IValidatableObject.Validate(ValidationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // A named member validates just that property; a null or empty member name validates
            // the whole object.
            return !string.IsNullOrEmpty(context.MemberName)
                ? this.Validator.Validate(this, context.MemberName)
                : this.Validator.Validate(this);
        }
    }
}
