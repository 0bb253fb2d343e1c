/*
 * Turns a storage-layer duplicate-key error into a validation exception. It builds one member
 * failure per offending key, marks each with the Unique constraint code, and passes the original
 * exception along.
 */
using CyroRex.Common.Extensions;
using CyroRex.Data.Storage.Exceptions;
using CyroRex.Portos.Core.Resources;
using CyroRex.Calrevo.Core.Validation;
using CyroRex.Validation;
using System;
using System.Linq;

namespace CyroRex.Portos.Core.Extensions
{
  public static class StorageDuplicateKeyExceptionExtensions
  {
    public static ValidationException ToValidationException(this StorageDuplicateKeyException self)
    {
      // Uses the storage entry as the model when the caller has none.
      return self.ToValidationException(self.Entry);
    }

    public static ValidationException ToValidationException(this StorageDuplicateKeyException self, object model)
    {
      if (self == null) throw new ArgumentNullException(nameof(self));

      var validationResult = new ValidationResult(self.Keys.Select(CreateUniqueMemberValidationFailure));
      return new ValidationException(validationResult, model, self);
    }

    private static MemberValidationFailure CreateUniqueMemberValidationFailure(string keyName)
    {
      // The message comes from the UniqueKeyFormat resource with the key name filled in.
      var failure = new MemberValidationFailure(keyName, ValidationMessages.UniqueKeyFormat.FormatWith(keyName));
      failure.SetCode(ValidationConstraint.Unique);
      return failure;
    }
  }
}
