/*
 * Exception thrown when validation fails, holding the failing result and the validated model.
 * Constructors that take a result first chain to a message-only base constructor, then call
 * Initialize. Initialize rejects a null result, a null model, or a result with no failures. An
 * exception built from a result therefore always describes at least one failure.
 */
using System;

namespace CyroRex.Validation
{
    public class ValidationException : Exception
    {
        private ValidationResult validationResult;


        public ValidationException(string message)
            : base(message)
        {
        }


        public ValidationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }


        /// <summary>
        /// Takes the exception message from the result's Message, for example "Validation failed"
        /// for a result built from failures alone.
        /// </summary>
        public ValidationException(ValidationResult validationResult, object model) 
            : this(validationResult.Message, validationResult, model)
        {
        }


        public ValidationException(ValidationResult validationResult, object model, Exception innerException) 
            : this(validationResult.Message, innerException)
        {
            Initialize(validationResult, model);
        }


        public ValidationException(string message, ValidationResult validationResult, object model) : this(message)
        {
            Initialize(validationResult, model);
        }


        public ValidationException(string message, ValidationResult validationResult, object model, Exception innerException) 
            : this (message, innerException)
        {
            Initialize(validationResult, model);
        }


        private void Initialize(ValidationResult validationResult, object model)
        {
            // Assigned through the property setter, which additionally throws ArgumentException
            // when the result IsValid.
            this.ValidationResult = validationResult ?? throw new ArgumentNullException(nameof(validationResult));
            this.Model = model ?? throw new ArgumentNullException(nameof(model));
        }


        /// <summary>
        /// Set by Initialize to the validated object, which is the whole list when thrown by
        /// Validator's collection overloads.
        /// </summary>
        public object Model { get; private set; }


        /// <summary>
        /// The setter is private and is only reached through Initialize; it refuses a valid result,
        /// so no exception claims an error that has no failures.
        /// </summary>
        public ValidationResult ValidationResult
        {
            get => validationResult;
            private set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));

                if (value.IsValid)
                    throw new ArgumentException("Validation result is valid.", nameof(value));

                validationResult = value;
            }
        }



        #region Helpers

        /// <summary>
        /// Previously known as `Ensure`
        /// </summary>
        /// <param name="result"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public static ValidationException Create(ValidationResult result, object model)
        {
            // Checked here because the next call reads result.Message.
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            return Create(result.Message, result, model);
        }
        /// <summary>
        /// Previously known as `Ensure`
        /// </summary>
        /// <param name="result"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public static ValidationException Create(string message, ValidationResult result, object model)
        {
            return new ValidationException(message, result, model);
        }

        #endregion
    }
}
