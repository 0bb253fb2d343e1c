/*
 * Runs validators against models and turns failures into exceptions. It also rewrites storage
 * exceptions so that duplicate-key errors inside them become validation exceptions. The
 * single-model overloads share one path: the parameterless form takes a validator from
 * ValidatorCache and passes it to the first overload, which throws when the result has errors. The
 * list overload validates the models through Validator, using a member path prefix for the error
 * paths.
 */
using CyroRex.Data.Storage.Exceptions;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.Validation;
using System;
using System.Collections.Generic;

namespace CyroRex.mPOS.Core.Helpers
{
    public static class ValidationHelper
    {
        public static void Validate<TModel, TValidator>(TModel model, TValidator validator)
            where TModel : class
            where TValidator : IValidator<TModel>
        {
            if (validator is null) throw new ArgumentNullException(nameof(validator));

            // The model itself is not checked for null here; it is passed straight to the
            // validator.
            var result = validator.Validate(model);
            if (result.HasErrors)
            {
                throw ValidationException.Create(result, model);
            }
        }

        public static void Validate<TModel, TValidator>(TModel model)
            where TModel : class
            where TValidator : IValidator<TModel>, new()
        {
            var validator = ValidatorCache.GetOrCreateValidator<TValidator>();
            Validate(model, validator);
        }

        public static void Validate<TModel, TValidator>(IList<TModel> models, String memberAccessorPrefix = "")
            where TModel : class
            where TValidator : IValidator<TModel>, new()
        {
            var result = Validator.Validate<TModel, TValidator>(models, memberAccessorPrefix);

            if (result.HasErrors)
            {
                throw new ValidationException(result, models);
            }
        }

        internal static StorageException ConvertInnerExceptions(StorageException ex)
        {
            if (ex is null) throw new ArgumentNullException(nameof(ex));

            StorageException validationException;
            // A single inner exception takes precedence; the InnerExceptions list is used only
            // when InnerException is null.
            if (ex.InnerException != null)
            {
                var innerException = ex.InnerException;
                if (innerException is CyroRex.Data.Exceptions.DuplicateKeyException duplicateKeyException)
                {
                    innerException = duplicateKeyException.ToValidationException();
                }

                validationException = new StorageException(ex.Message, innerException);
            }
            else
            {
                // The new array keeps the original order and count. Only DuplicateKeyException
                // entries are replaced with their validation form, and the others pass through as
                // they were.
                var innerExceptions = new Exception[ex.InnerExceptions.Count];
                for (int i = 0; i < ex.InnerExceptions.Count; i++)
                {
                    var innerException = ex.InnerExceptions[i];
                    if (innerException is CyroRex.Data.Exceptions.DuplicateKeyException duplicateKeyException)
                    {
                        innerException = duplicateKeyException.ToValidationException();
                    }

                    innerExceptions[i] = innerException;
                }

                validationException = new StorageException(ex.Message, innerExceptions);
            }

            // A new StorageException with the original message is returned, not thrown, so the
            // caller decides whether to throw it.
            return validationException;
        }
    }
}
