/*
 * Converts a data-layer duplicate-key exception into a validation exception that holds one
 * unique-constraint member failure for each key the exception names, and keeps its inner exception
 * when there is one.
 */
namespace CyroRex.mPOS.Core.Extensions
{
    using System;
    using System.Linq;
    using CyroRex.Common.Extensions;
    using CyroRex.Data.Exceptions;
    using CyroRex.Validation;
    using CyroRex.mPOS.Core.Resources;
    using CyroRex.mPOS.Core.Validation;

    public static class DuplicateKeyExceptionExtensions
    {
        public static ValidationException ToValidationException(this DuplicateKeyException self)
        {
            // Uses the model stored on the exception as the validation target.
            return self.ToValidationException(self.Model);
        }

        public static ValidationException ToValidationException(this DuplicateKeyException self, object model)
        {
            if (self == null)
            {
                throw new ArgumentNullException("self");
            }

            var validationResult = new ValidationResult(self.Keys.Select(CreateUniqueMemberValidationFailure));

            // The inner exception is passed on only when present, so the underlying storage error
            // stays reachable from the validation exception.
            return self.InnerException == null
                ? new ValidationException(validationResult, model)
                : new ValidationException(validationResult, model, self.InnerException);
        }

        private static MemberValidationFailure CreateUniqueMemberValidationFailure(string keyName)
        {
            // Each failure is keyed by the key name, its message is built from the UniqueKeyFormat
            // template with that name, and its code is set to the Unique constraint.
            var failure = new MemberValidationFailure(keyName, ValidationMessages.UniqueKeyFormat.FormatWith(keyName));

            failure.SetCode(ValidationConstraints.Unique);

            return failure;
        }
    }
}
