/*
 * Provides extension helpers and exception types for an ASP.NET Core API layer. Validation
 * failures flow into MVC model state: a ValidationException, a ValidationResult, a self-validating
 * model or a list of member failures becomes model errors keyed by a dotted path. The
 * validation-result overloads all pass through TryAddModelError, which enforces the dictionary's
 * error cap. Other helpers project query results into DTOs, check a StorageException's inner
 * exceptions for validation failures, strip string prefixes and postfixes, and re-key a
 * ValidationException's member names under a prefix. The static MapperConfiguration property is
 * shared state that must be set before any type-map lookup.
 */
namespace CyroRex.Portos.API.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using Microsoft.AspNetCore.Mvc.ModelBinding;
    using CyroRex.Common.Extensions;
    using CyroRex.Common.Helpers;
    using CyroRex.mPOS.Core.Resources;
    using CyroRex.Validation;
    using CyroRex.Validation.Extensions;

    /// <summary>
    /// Every method writes into the ModelStateDictionary it extends. Keys are built from a
    /// parameter name, optionally followed by a dot and a member name.
    /// </summary>
    public static class ModelStateDictionaryExtensions
    {
        /// <returns>
        ///     false if model state is full.
        /// </returns>
        /// <remarks>
        ///     http://blogs.msdn.com/b/webdev/archive/2013/10/18/dealing-with-the-server-side-validation-of-asp-net-web-api-2.aspx
        /// </remarks>
        internal static bool TryAddModelError(this ModelStateDictionary self, string key,
            ModelError modelError)
        {
            if (modelError == null)
                throw new ArgumentNullException("modelError");

            // The cap is checked before anything is stored. With MaxAllowedErrors of 200, once 199
            // errors exist the supplied error is never added and false is returned. The string
            // overload called inside is the dictionary's own instance method, which the compiler
            // prefers over this extension, so the call does not recurse.
            if (self.ErrorCount >= (self.MaxAllowedErrors - 1))
            {
                //add a special model error for the last item
                self.TryAddModelError(key, string.Empty);
                // Returning false here is what makes AddModelErrors(ValidationResult) abandon the
                // remaining failures.
                return false;
            }

            // MarkFieldValid creates the entry when the key is new, so the indexer below has an
            // entry to return.
            if (!self.ContainsKey(key))
                self.MarkFieldValid(key);

            var modelState = self[key];
            modelState.Errors.Add(modelError);
            // The state is set explicitly because the entry may have just been marked Valid.
            modelState.ValidationState = ModelValidationState.Invalid;

            return true;
        }

        /// <summary>
        /// Builds the key from the lambda with PathExpressionVisitor. It then calls the framework's
        /// AddModelError(string, string) directly rather than TryAddModelError.
        /// </summary>
        public static void AddModelError<T>(
            this ModelStateDictionary self,
            Expression<Func<T>> memberPathExpression,
            string message)
        {
            var path = PathExpressionVisitor.GetPath(memberPathExpression);

            self.AddModelError(path, message);
        }

        /// <summary>
        /// Uses the shared ReadOnlyProperty resource message, so every read-only violation reports
        /// the same text.
        /// </summary>
        public static void AddReadOnlyMemberModelError<T>(
            this ModelStateDictionary self,
            Expression<Func<T>> memberPathExpression)
        {
            self.AddModelError(
                memberPathExpression,
                ValidationMessages.ReadOnlyProperty);
        }

        /// <summary>
        /// The parameters are applied with string.Format, so a format such as "{1}" given only one
        /// parameter throws FormatException.
        /// </summary>
        public static void AddModelError<T>(
            this ModelStateDictionary self,
            Expression<Func<T>> propertyPathExpression,
            string errorFormat,
            params string[] parameters)
        {
            var propertyPath = PathExpressionVisitor.GetPath(propertyPathExpression);
            self.AddModelError(propertyPath, string.Format(errorFormat, parameters));
        }

        public static void AddModelErrors(
            this ModelStateDictionary self,
            string parameterName,
            ValidationException ex)
        {
            // A null exception is rejected here, before ValidationResult is read from it.
            if (ex == null)
                throw new ArgumentNullException("ex");

            self.AddModelErrors(parameterName, ex.ValidationResult);
        }

        public static void AddModelErrors(
            this ModelStateDictionary self,
            string parameterName,
            ValidationResult validationResult)
        {
            // An empty parameter name would produce keys with nothing before the dot, so it is
            // rejected up front.
            if (parameterName.IsNullOrEmpty())
                throw new ArgumentException(ValidationMessages.NotEmpty, "parameterName");

            if (validationResult == null)
                throw new ArgumentNullException("validationResult");

            // Grouping keeps all errors for one member together. GroupBy orders the groups by
            // where each member name first appears.
            var groupedByMemberNameErrors = validationResult
                .Errors
                .GroupBy(m => m.MemberName)
                .ToArray();

            foreach (var groupedErrorsByMemberName in groupedByMemberNameErrors)
            {
                var memberName = groupedErrorsByMemberName.Key;

                var errorsByMemberName = groupedErrorsByMemberName.ToArray();
                if (errorsByMemberName.Length == 0)
                {
                    continue;
                }

                // With parameterName "order" and MemberName "Lines", the errors go under
                // "order.Lines". A null or empty member name puts them on "order" itself.
                var paramName = memberName.IsNullOrEmpty()
                    ? parameterName
                    : parameterName + "." + memberName;
                for (var j = 0; j < errorsByMemberName.Length; ++j)
                {
                    var modelError = errorsByMemberName[j]
                        .ToModelError();

                    var modelErrorWasAdded = self.TryAddModelError(paramName, modelError);
                    // The first refused error ends the whole method, not just this group, so no
                    // later member is touched once the cap is hit.
                    if (!modelErrorWasAdded)
                    {
                        return;
                    }
                }
            }
        }

        public static void AddModelErrors(
            this ModelStateDictionary self,
            string parameterName,
            IValidatableObject model)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            // Runs the model's own validation and feeds the result through the ValidationResult
            // overload, which also rejects an empty parameter name and a null result.
            var validationResult = model.Validate();
            self.AddModelErrors(parameterName, validationResult);
        }

        public static void AddModelErrors(
            this ModelStateDictionary self,
            string parameterName,
            IEnumerable<MemberValidationFailure> errors)
        {
            if (parameterName.IsNullOrEmpty())
                throw new ArgumentException("Value can not be empty.", "parameterName");

            if (errors == null)
                throw new ArgumentNullException("errors");

            foreach (var error in errors)
            {
                var key = error.MemberName.IsNullOrEmpty()
                    ? parameterName
                    : parameterName + "." + error.MemberName;
                var modelError = error.ToModelError();
                // The result is not checked here, so the loop visits every failure even after the
                // cap is reached.
                self.TryAddModelError(key, modelError);
            }
        }
    }
}
namespace CyroRex.Portos.API.Extensions
{
    using System;
    using System.Linq;
    using Microsoft.AspNetCore.Mvc;
    using CyroRex.Data.Querying;
    using CyroRex.Portos.API.Core.DTOs.Queries;

    internal static class QueryResultExtensions
    {
        /// <summary>
        /// ToList runs the projection eagerly, one call per item. A null Items stays null rather
        /// than becoming an empty list. Count and TotalCount are copied unchanged.
        /// </summary>
        public static QueryResultDto<TProjection> Project<T, TProjection>(
            this IQueryResult<T> self,
            Func<T, TProjection> projection)
            where T : class
            where TProjection : class
        {
            if(self == null)
                throw new ArgumentNullException(nameof(self));

            var value = self
                .Items
                ?.Select(projection)
                .ToList();

            return new QueryResultDto<TProjection>
            {
                Items = value,
                Count = self.Count,
                TotalCount = self.TotalCount
            };
        }
    }
}
namespace CyroRex.Portos.API.Extensions
{
    using System.Linq;
    using CyroRex.Data;
    using CyroRex.Data.Storage;
    using CyroRex.Data.Storage.Exceptions;
    using CyroRex.Validation;

    internal static class StorageExceptionExtensions
    {
        /// <summary>
        /// True when either the single InnerException or any entry in InnerExceptions is a
        /// ValidationException.
        /// </summary>
        public static bool ContainsAnyValidationException(this StorageException self)
        {
            return self.InnerException is ValidationException ||
                   self.InnerExceptions.Any(ex => ex is ValidationException);
        }

        public static bool ContainsOnlyValidationExceptions(this StorageException self)
        {
            // When InnerException is not a ValidationException, an empty InnerExceptions
            // collection yields false.
            return self.InnerException is ValidationException ||
                   (self.InnerExceptions.Any() &&
                    self.InnerExceptions.All(ex => ex is ValidationException));
        }

        /// <summary>
        /// Expects ContainsOnlyValidationExceptions to be true. When InnerException is a
        /// ValidationException, InnerExceptions is ignored. Otherwise Cast throws
        /// InvalidCastException at the first inner exception of another type.
        /// </summary>
        public static ValidationException[] GetValidationExceptions(this StorageException self)
        {
            var list = new System.Collections.Generic.List<ValidationException>();
            if (self.InnerException is ValidationException)
                list.Add((ValidationException)self.InnerException);
            else
                list.AddRange(self.InnerExceptions.Cast<ValidationException>());

            return list.ToArray();
        }
    }
}
namespace CyroRex.Portos.API.Extensions
{
    using System;

    internal static class StringExtensions
    {
        /// <summary>
        /// Returns true only when something was stripped: "OrderDto" with "Dto" yields "Order" and
        /// true. An empty postfix always matches but leaves the length unchanged, so the result is
        /// false.
        /// </summary>
        public static bool RemovePostfix(this string self, string postfix,
            StringComparison comparision, out string result)
        {
            if (self == null)
                throw new ArgumentNullException(nameof(self));

            result = RemovePostfix(self, postfix, comparision);

            return result.Length != self.Length;
        }

        public static string RemovePostfix(this string self, string postfix, StringComparison comparision)
        {
            if (self == null)
                throw new ArgumentNullException(nameof(self));
            if (postfix == null)
                throw new ArgumentNullException(nameof(postfix));

            var endsWith = self.EndsWith(postfix, comparision);
            if (endsWith)
            {
                // Cuts the postfix length off the end: for "OrderDto" this is Substring(0, 8 - 3),
                // giving "Order".
                return self.Substring(0, self.Length - postfix.Length);
            }
            else
            {
                return self;
            }
        }

        /// <summary>
        /// Mirrors the postfix variant: "GetOrder" with prefix "Get" yields "Order" and true, while
        /// a non-matching or empty prefix yields false.
        /// </summary>
        public static bool RemovePrefix(this string self, string prefix,
            StringComparison comparision, out string result)
        {
            if (self == null)
                throw new ArgumentNullException(nameof(self));

            result = RemovePrefix(self, prefix, comparision);

            return result.Length != self.Length;
        }

        public static string RemovePrefix(this string self, string prefix, StringComparison comparision)
        {
            if (self == null)
                throw new ArgumentNullException(nameof(self));
            if (prefix == null)
                throw new ArgumentNullException(nameof(prefix));

            var startsWith = self.StartsWith(prefix, comparision);
            if (startsWith)
            {
                // Keeps everything after the prefix: for "GetOrder" this is Substring(3, 8 - 3),
                // giving "Order".
                return self.Substring(prefix.Length, self.Length - prefix.Length);
            }
            else
            {
                return self;
            }
        }
    }
}
namespace CyroRex.Portos.API.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using AutoMapper;
    using AutoMapper.Internal;
    using CyroRex.Common.Helpers;
    using CyroRex.Validation;
    using PropertyMap = AutoMapper.PropertyMap;

    internal static class ValidationExceptionExtensions
    {
        /// <summary>
        /// Rebuilds each failure with its member name placed under modelMemberPrefix, keeping the
        /// message and Code. The failures are wrapped in a new ValidationException that carries the
        /// given model, and the original exception is not modified. With prefix "order", a failure
        /// on "Total" becomes "order.Total".
        /// </summary>
        public static ValidationException MapTo<TTo>(
            this ValidationException self, TTo model, string modelMemberPrefix = "")
        {
            if (self == null)
                throw new ArgumentNullException(nameof(self));
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            var errors = self.ValidationResult.Errors.ToArray();

            var memberValidationFailures = new List<MemberValidationFailure>();
            modelMemberPrefix = Mask.EmptyString(string.Empty, modelMemberPrefix);

            for (var i = 0; i < errors.Length; ++i)
            {
                var error = errors[i];
                var mappedMemberName = modelMemberPrefix + "." + error.MemberName;

                var memberValidationFailure =
                    new MemberValidationFailure(mappedMemberName, error.Message)
                    {
                        Code = error.Code
                    };
                memberValidationFailures.Add(memberValidationFailure);
            }

            var validationResult = new ValidationResult(
                self.ValidationResult.Message,
                memberValidationFailures);

            return new ValidationException(self.Message, validationResult, model);
        }

        /// <summary>
        /// Performs the same re-keying for an array model, filling a fixed-size array with one slot
        /// per failure. The prefix is used as passed, without going through Mask.
        /// </summary>
        public static ValidationException MapTo<TTo>(
            this ValidationException self, TTo[] model, string modelMemberPrefix = "")
        {
            if (self == null)
                throw new ArgumentNullException(nameof(self));
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            var errors = self.ValidationResult.Errors.ToArray();

            var memberValidationFailures = new MemberValidationFailure[errors.Length];

            for (var i = 0; i < errors.Length; ++i)
            {
                var error = errors[i];
                var mappedMemberName = modelMemberPrefix + "." + error.MemberName;

                var memberValidationFailure =
                    new MemberValidationFailure(mappedMemberName, error.Message)
                    {
                        Code = error.Code
                    };
                memberValidationFailures[i] = memberValidationFailure;
            }

            var validationResult = new ValidationResult(
                self.ValidationResult.Message,
                memberValidationFailures);

            return new ValidationException(self.Message, validationResult, model);
        }

        private static string GetDestinationPropertyFor(
                MapperConfiguration mapper,
                Type sourceType,
                Type destType,
                string sourcePropertyName)
        {
            var typeMap = mapper.Internal().FindTypeMapFor(sourceType, destType);
            var propertyMap = typeMap.PropertyMaps.First(pm => pm.SourceMember == sourceType.GetProperty(sourcePropertyName));
            return propertyMap.DestinationMember.Name;
        }

        private static string[] Map(
            Type from, Type to, string[] propertyPaths)
        {
            if (propertyPaths == null)
                throw new ArgumentNullException(nameof(propertyPaths));

            return propertyPaths
                .Select(path => Map(from, to, path))
                .ToArray();
        }

        private static string Map(Type fromModelType, Type toModelType, string fromPropertyPath, string toPropertyPath = "")
        {
            if (string.IsNullOrEmpty(fromPropertyPath))
                throw new ArgumentException("Property name can not be empty.", nameof(fromPropertyPath));

            toPropertyPath = Mask.NullString(toPropertyPath);

            var paths = fromPropertyPath.Split('.');
            var isNestedProperty = paths.Length > 1;
            var fromPropertyName = paths[0];

            var propertyMap = GetTypeMap(fromModelType, toModelType)
                .PropertyMaps
                .Where(m => !m.Ignored && m.SourceMember.Name == fromPropertyName)
                .Single();

            if (isNestedProperty)
            {
                var sourceMember = propertyMap.SourceMember;
                var destinationMember = propertyMap.DestinationMember;
            }

            return toPropertyPath;
        }

        /// <summary>
        /// The static mapper configuration (AutoMapper 8's Mapper.Configuration, which later versions no longer have).
        /// </summary>
        internal static IConfigurationProvider MapperConfiguration { get; set; }

        /// <summary>
        /// When MapperConfiguration is unset, the ?. chain yields null, so it surfaces as the same
        /// ArgumentException as a missing type map.
        /// </summary>
        private static TypeMap GetTypeMap(Type modelType, Type toType)
        {
            var typeMap = MapperConfiguration?.Internal().FindTypeMapFor(modelType, toType);
            if (typeMap == null)
            {
                throw new ArgumentException(
                    $"Type map was not found for '{modelType.Name}' -> {toType.Name}.", nameof(modelType));
            }

            return typeMap;
        }
    }
}
namespace CyroRex.Portos.API.Exceptions
{
    using System;

    /// <summary>
    /// Its only constructor takes both a message and an inner-exception argument.
    /// </summary>
    public class ConfigDeserializationException : Exception
    {
        public ConfigDeserializationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
namespace CyroRex.Portos.API.Exceptions
{
    using System;

    public class ConfigSerializationException : Exception
    {
        public ConfigSerializationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
namespace CyroRex.Portos.API.Exceptions
{
    using System;

    /// <summary>
    /// Derives from SessionException, so handlers that catch SessionException also catch this.
    /// </summary>
    public class InvalidSessionException : SessionException
    {
        public InvalidSessionException(string message)
            : base(message)
        {
        }

        public InvalidSessionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
namespace CyroRex.Portos.API.Exceptions
{
    using System;

    public class SessionException : Exception
    {
        public SessionException(string message)
            : base(message)
        {
        }

        public SessionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
namespace CyroRex.Portos.API.Exceptions
{
    using System;

    public class TokenException : Exception
    {
        /// <summary>
        /// Null when the message-only constructor was used.
        /// </summary>
        public string AccessToken { get; }

        public TokenException(string message)
            : base(message)
        {
        }

        public TokenException(string accessToken, string message)
            : base(message)
        {
            AccessToken = accessToken;
        }

        public TokenException(string accessToken, string message, Exception exception)
            : base(message, exception)
        {
            AccessToken = accessToken;
        }
    }
}
namespace CyroRex.Portos.API.Exceptions
{
    using System;

    public class TokenSerializationException : TokenException
    {
        /// <summary>
        /// Every instance uses this fixed message; only the token and the inner exception vary.
        /// </summary>
        private const string defaultMessage = "Unable to deserialize token";

        public TokenSerializationException(string accessToken, Exception exception)
            : base(accessToken, defaultMessage, exception)
        {
        }
    }
}
