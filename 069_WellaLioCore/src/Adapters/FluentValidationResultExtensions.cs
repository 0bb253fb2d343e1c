/*
 * Converts a FluentValidation result into the core ValidationResult, which lets FluentValidator
 * hand back core results instead of library ones. Each reported error is mapped to one
 * MemberValidationFailure.
 */
using System;
using System.Linq;
using FluentValidation.Results;
using WellaLio.Core.Validation;
using ValidationResult = WellaLio.Core.Validation.ValidationResult;

namespace Adapters
{
    internal static class FluentValidationResultExtensions
    {
        public static ValidationResult ToValidationResult(this FluentValidation.Results.ValidationResult result)
        {
            if (result == null)
            {
                throw new ArgumentNullException(nameof(result));
            }
            // ToList materializes the mapped failures before Create receives them; a null result
            // throws before any error is read.
            return ValidationResult.Create(result.Errors.Select(err => err.ToMemberValidationFailure()).ToList());
        }

        private static MemberValidationFailure ToMemberValidationFailure(this ValidationFailure failure)
        {
            if (failure == null)
            {
                throw new ArgumentNullException(nameof(failure));
            }

            // Property name, message and attempted value carry over unchanged, and the third
            // argument is always passed as null.
            var result = new MemberValidationFailure(failure.PropertyName, failure.ErrorMessage, null, failure.AttemptedValue);
            return result;
        }
    }
}
