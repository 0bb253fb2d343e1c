/*
 * Exception that carries a failed core ValidationResult and the model it was produced for.
 * Constructors that take a result route it through SetValidationResult, which demands a non-null
 * result and model and refuses a successful result. Constructors without a result leave both
 * properties null.
 */
using System;
using WellaLio.Core.Validation;

namespace WellaLio.Validation
{
    public class ValidationException : Exception
    {
        private ValidationResult validationResult;

        private object model;

        public ValidationException()
        {
        }

        public ValidationException(string message)
            : base(message)
        {
        }

        public ValidationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// A null result gives a null message here, then SetValidationResult throws
        /// ArgumentNullException.
        /// </summary>
        public ValidationException(ValidationResult validationResult, object model)
            : this(validationResult?.Message, validationResult, model)
        {
        }

        /// <summary>
        /// The message is taken from the result, and innerException is kept as the cause.
        /// </summary>
        public ValidationException(ValidationResult validationResult, object model, Exception innerException)
            : this(validationResult?.Message, innerException)
        {
            SetValidationResult(validationResult, model);
        }

        public ValidationException(string message, ValidationResult validationResult, object model)
            : this(message)
        {
            SetValidationResult(validationResult, model);
        }

        public ValidationException(string message, ValidationResult validationResult, object model, Exception innerException)
            : this(message, innerException)
        {
            SetValidationResult(validationResult, model);
        }

        private void SetValidationResult(ValidationResult result, object model)
        {
            // The result is checked first, so a bad result throws before a null model is noticed.
            this.ValidationResult = result ?? throw new ArgumentNullException(nameof(result));
            this.Model = model ?? throw new ArgumentNullException(nameof(model));
        }

        public object Model
        {
            get { return model; }
            private set { this.model = value; }
        }

        public ValidationResult ValidationResult
        {
            get => validationResult;
            private set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                // Only failing results are accepted, and passing one that IsValid throws
                // ArgumentException.
                if (value.IsValid)
                {
                    throw new ArgumentException("Validation result cannot be succeeded result.", nameof(value));
                }

                validationResult = value;
            }
        }

        public static ValidationException Create(ValidationResult result, object model)
        {
            // The null check comes first because result.Message is read before any constructor
            // could check the result.
            if (result == null)
            {
                throw new ArgumentNullException(nameof(result));
            }

            return Create(result.Message, result, model);
        }

        /// <summary>
        /// The given message replaces the result's own message.
        /// </summary>
        public static ValidationException Create(string message, ValidationResult result, object model)
        {
            return new ValidationException(message, result, model);
        }
    }
}
