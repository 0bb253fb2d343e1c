/*
 * Base class that passes every validation query to an IValidator supplied at construction. Each
 * call runs a fresh validation of the object's current state. Nothing is cached, so repeated
 * checks repeat the work.
 */
using System;
using CyroRex.Validation;

namespace CyroRex.Portos.Core.Models
{
    public abstract class ValidatableObject : IValidatableObject
    {
        protected IValidator Validator { get; }

        /// <summary>
        /// A copy shares the same validator instance as its source object.
        /// </summary>
        protected ValidatableObject(ValidatableObject validatableObject)
        {
            if (validatableObject == null) throw new ArgumentNullException("validatableObject");

            Validator = validatableObject.Validator;
        }

        protected ValidatableObject(IValidator validator)
        {
            Validator = validator ?? throw new ArgumentNullException("validator");
        }

        public bool IsValid()
        {
            return Validator.Validate(this).IsValid;
        }

        public bool IsInvalid()
        {
            return !IsValid();
        }

        public bool HasErrors()
        {
            return Validator.Validate(this).HasErrors;
        }

        public ValidationResult Validate()
        {
            return Validator.Validate(this);
        }

        public ValidationResult Validate(string propertyName)
        {
            return Validator.Validate(this, propertyName);
        }

        /// <summary>
        /// Throws ValidationException carrying the full result, whereas EnsureValidity throws
        /// InvalidOperationException without it.
        /// </summary>
        public void ValidateAndThrow()
        {
            ValidationResult result = Validator.Validate(this);

            if (result.HasErrors)
                throw new ValidationException("Objekt obsahuje neplatné hodnoty.", result, this);
        }

        protected void EnsureValidity()
        {
            if (Validator.Validate(this).HasErrors) throw new InvalidOperationException("Objekt je nevalídny.");
        }

        ValidationResult IValidatableObject.Validate(ValidationContext context)
        {
            if (context == null) throw new ArgumentNullException("context");

            // A member name in the context limits validation to that property; otherwise the whole
            // object is validated.
            if (!string.IsNullOrEmpty(context.MemberName))
            {
                return Validator.Validate(this, context.MemberName);
            }

            return Validator.Validate(this);
        }
    }
}
