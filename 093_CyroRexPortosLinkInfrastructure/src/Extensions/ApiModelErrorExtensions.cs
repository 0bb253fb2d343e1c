/*
 * Flattens an API model error into a ValidationResult. The error is a set of property names, each
 * mapped to messages with codes. The result holds one MemberValidationFailure per message, in
 * enumeration order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.mPOS.ApiClient.Models;
using CyroRex.Validation;

namespace CyroRex.Portos.Link.Infrastructure.Extensions
{
    public static class ApiModelErrorExtensions
    {
        public static ValidationResult ToValidationResult(this ApiModelError modelError)
        {
            if (modelError is null)
            {
                throw new ArgumentNullException(nameof(modelError));
            }

            List<MemberValidationFailure> failures = new List<MemberValidationFailure>();

            // Each entry pairs a property name with its messages. A property with two messages
            // yields two failures that share the same property name.
            foreach (var property in modelError)
            {
                string propertyName = property.Key;
                var messages = property.Value
                    .Select(t => new
                    {
                        message = t.Message,
                        code = t.Code
                    });

                foreach (var m in messages)
                {
                    MemberValidationFailure failure = new MemberValidationFailure(propertyName, m.message, m.code);
                    failures.Add(failure);
                }
            }

            // An error with no entries gives a result whose failure list is empty, not null.
            ValidationResult result = new ValidationResult(failures);
            return result;
        }
    }
}
