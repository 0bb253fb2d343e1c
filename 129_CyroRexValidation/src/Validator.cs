/*
 * Static entry point that runs validators and turns their results into exceptions. Untyped calls
 * find the validator through a ValidatorAttribute on the model's runtime type and create a new
 * instance each time. Typed calls use a given or newly constructed IValidator<TModel>. Collection
 * calls validate every item, rewrite each failure's member name with the item index and optional
 * prefix, and merge everything into one result. Each ValidateAndThrow variant throws
 * ValidationException only when its result has errors, carrying the model or the whole list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CyroRex.Common.Helpers;
using CyroRex.Validation.Extensions;

namespace CyroRex.Validation
{
    public static class Validator
    {
        #region IValidatableObject

        /// <exception cref="InvalidOperationException">Type has no validator attribute.</exception>
        /// <exception cref="InvalidOperationException">Type defines invalid validator type.</exception>
        public static ValidationResult Validate(object model)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            // Uses the runtime type, so a derived model picks up an inherited attribute; a new
            // validator instance is created on every call.
            var validator = GetValidator(model.GetType());
            return validator.Validate(model);
        }


        /// <exception cref="InvalidOperationException">Type has no validator attribute.</exception>
        /// <exception cref="InvalidOperationException">Type defines invalid validator type.</exception>
        public static void ValidateAndThrow(object model)
        {
            var validationResult = Validate(model);
            if (validationResult.HasErrors)
            {
                throw ValidationException.Create(validationResult, model);
            }
        }

        #endregion

        
        #region Validator

        public static ValidationResult Validate<TModel, TValidator>(TModel model, TValidator validator)
            where TModel : class
            where TValidator : IValidator<TModel>
        {
            // The model itself is not checked here; how a null model is handled is left to the
            // validator.
            if (validator == null)
                throw new ArgumentNullException(nameof(validator));

            return validator.Validate(model);
        }


        public static void ValidateAndThrow<TModel, TValidator>(TModel model, TValidator validator)
            where TModel : class
            where TValidator : IValidator<TModel>
        {
            var validationResult = Validate(model, validator);
            if (validationResult.HasErrors)
            {
                throw ValidationException.Create(validationResult, model);
            }
        }


        public static ValidationResult Validate<TModel, TValidator>(TModel model) 
            where TModel : class
            where TValidator : IValidator<TModel>, new()
        {
            // Creates a fresh validator per call, whereas the collection overload reuses a cached
            // instance from ValidatorCache.
            var validator = Activator.CreateInstance<TValidator>();

            return Validate(model, validator);
        }


        public static void ValidateAndThrow<TModel, TValidator>(TModel model)
            where TModel : class
            where TValidator : IValidator<TModel>, new()
        {
            var validator = Activator.CreateInstance<TValidator>();

            var validationResult = Validate(model, validator);
            if (validationResult.HasErrors)
            {
                throw ValidationException.Create(validationResult, model);
            }
        }

        #endregion


        #region Validatable collection items


        public static ValidationResult Validate<TModel>(IList<TModel> models, string memberAccessorPrefix = "")
            where TModel : IValidatableObject
        {
            if (models == null)
                throw new ArgumentNullException(nameof(models));

            memberAccessorPrefix = Mask.EmptyString(memberAccessorPrefix, string.Empty);
            
            var failures = new List<MemberValidationFailure>();
            // One context object is shared by every item, so anything an item sets on it is seen
            // by the items after it.
            var context = new ValidationContext();

            for (int itemIndex = 0; itemIndex < models.Count; itemIndex++)
            {
                var model = models[itemIndex];
                var result = model.Validate(context);

                if (result.HasErrors)
                {
                    foreach (var failure in result.Errors)
                    {
                        // Example: item 2 failing on Qty with prefix "Lines" becomes
                        // "Lines[2].Qty"; with no prefix it becomes "2.Qty".
                        var itemFailure = failure.ToItemFailure(itemIndex, memberAccessorPrefix);

                        failures.Add(itemFailure);
                    }
                }
            }

            // An empty failure list yields the shared Success result.
            return ValidationResult.Create(failures);
        }


        public static void ValidateAndThrow<TModel>(IList<TModel> models, string memberAccessorPrefix = "")
            where TModel : IValidatableObject
        {
            var result = Validate(models, memberAccessorPrefix);
            if (result.HasErrors)
            {
                // The exception's model is the list itself, not the failing item.
                throw ValidationException.Create(result, models);
            }
        }

        #endregion


        #region Validator Fluent Rules

        public static ValidationResult Validate<TModel, TValidator>(IList<TModel> models, string memberAccessorPrefix = "")
            where TModel : class
            where TValidator : IValidator<TModel>, new()
        {
            if (models == null)
                throw new ArgumentNullException(nameof(models));
            
            memberAccessorPrefix = Mask.EmptyString(memberAccessorPrefix, string.Empty);

            // One cached instance per validator type serves every item and every later call, so
            // any state it keeps is shared across them.
            var validator = ValidatorCache.GetOrCreateValidator<TValidator>();
            var failures = new List<MemberValidationFailure>();

            for (int itemIndex = 0; itemIndex < models.Count; itemIndex++)
            {
                var model = models[itemIndex];
                // Items are validated in list order, so the merged result keeps failures grouped
                // in item order.
                var result = validator.Validate(model);

                if (result.HasErrors)
                {
                    foreach (var failure in result.Errors)
                    {
                        var itemFailure = failure.ToItemFailure(itemIndex, memberAccessorPrefix);

                        failures.Add(itemFailure);
                    }
                }
            }

            return ValidationResult.Create(failures);
        }


        public static void ValidateAndThrow<TModel, TValidator>(IList<TModel> models, string memberAccessorPrefix = "")
            where TModel : class
            where TValidator : IValidator<TModel>, new()
        {
            var result = Validate<TModel, TValidator>(models, memberAccessorPrefix);
            if (result.HasErrors)
            {
                throw ValidationException.Create(result, models);
            }
        }

        #endregion


        #region Validatable Collection Helpers

        /// <summary>
        /// Example: index 3 with prefix "Items" gives "Items[3]"; a null or empty prefix gives just
        /// "3".
        /// </summary>
        internal static string CreateIndexedMemberName(int index, string memberAccessorPrefix = "")
        {
            if (!String.IsNullOrEmpty(memberAccessorPrefix))
            {
                return String.Format("{0}[{1}]", memberAccessorPrefix, index);
            }
            else
            {
                return String.Format("{0}", index);
            }
        }

        #endregion


        internal static IValidator GetValidator(Type type)
        {
            var attribute = GetValidatorAttribute(type);

            // Each call activates a new validator, which needs a public parameterless constructor;
            // the attribute's constructor has already ensured the type implements IValidator.
            return attribute.CreateValidator();
        }


        internal static ValidatorAttribute GetValidatorAttribute(Type type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            // The lookup includes attributes inherited from base classes; a missing attribute
            // becomes an InvalidOperationException naming the type.
            var attribute = type.GetTypeInfo().GetCustomAttribute(typeof(ValidatorAttribute)) as ValidatorAttribute;
            if (attribute == null)
                throw new InvalidOperationException(String.Format("Type '{0}' has no associated validator.", type.Name));

            return attribute;
        }
    }
}
