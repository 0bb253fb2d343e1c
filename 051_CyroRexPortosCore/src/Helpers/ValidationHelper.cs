/*
 * Runs validators over a single model or a list and throws ValidationException when the result has
 * errors. It also rebuilds a StorageException so that StorageDuplicateKeyException inner errors
 * are replaced by their validation-exception form.
 */
using System;
using System.Collections.Generic;
using CyroRex.Data.Storage.Exceptions;
using CyroRex.Validation;

using CyroRex.Portos.Core.Extensions;

namespace CyroRex.Portos.Core.Helpers
{
    public static class ValidationHelper
    {
        /// <summary>
        /// Only the validator is null-checked. The model goes to the validator as given, so a null
        /// model is left for the validator to handle.
        /// </summary>
        public static void Validate<TModel, TValidator>(TModel model, TValidator validator)
            where TModel : class
            where TValidator : IValidator<TModel>
        {
            if (validator is null)
            {
                throw new ArgumentNullException(nameof(validator));
            }

            var validationResult = validator.Validate(model);

            if (validationResult.HasErrors)
            {
                throw ValidationException.Create(validationResult, model);
            }
        }

        public static void Validate<TModel, TValidator>(TModel model)
            where TModel : class
            where TValidator : IValidator<TModel>, new()
        {
            // The validator instance comes from ValidatorCache instead of being constructed here.
            // The new() constraint exists for the cache's use.
            var validator = ValidatorCache.GetOrCreateValidator<TValidator>();

            Validate(model, validator);
        }

        /// <summary>
        /// The whole list is validated in one call, and the thrown exception carries the entire
        /// list, not the failing element.
        /// </summary>
        public static void Validate<TModel, TValidator>(IList<TModel> models, string memberAccessorPrefix = "")
            where TModel : class
            where TValidator : IValidator<TModel>, new()
        {
            var validationResult = CyroRex.Validation.Validator.Validate<TModel, TValidator>(models, memberAccessorPrefix);

            if (validationResult.HasErrors)
            {
                throw new ValidationException(validationResult, models);
            }
        }

        /// <summary>
        /// Returns a new StorageException with the same message and leaves the argument unchanged.
        /// A single InnerException takes precedence. Otherwise each entry of InnerExceptions is
        /// copied in order, and only duplicate-key exceptions are converted.
        /// </summary>
        internal static StorageException ConvertInnerExceptions(StorageException ex)
        {
            if (ex is null)
            {
                throw new ArgumentNullException(nameof(ex));
            }

            StorageException result;

            if (ex.InnerException != null)
            {
                var innerException = ex.InnerException;

                if (innerException is StorageDuplicateKeyException storageDuplicateKeyException)
                {
                    innerException = storageDuplicateKeyException.ToValidationException();
                }

                result = new StorageException(ex.Message, innerException);
            }
            else
            {
                // This branch runs only when InnerException is null. An empty InnerExceptions
                // collection yields a new exception with zero inner exceptions.
                var innerExceptions = new Exception[ex.InnerExceptions.Count];

                for (int i = 0; i < ex.InnerExceptions.Count; i++)
                {
                    var innerException = ex.InnerExceptions[i];

                    if (innerException is StorageDuplicateKeyException storageDuplicateKeyException)
                    {
                        innerException = storageDuplicateKeyException.ToValidationException();
                    }

                    innerExceptions[i] = innerException;
                }

                result = new StorageException(ex.Message, innerExceptions);
            }

            return result;
        }
    }
}
