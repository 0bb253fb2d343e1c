/*
 * Runs FluentValidation rules that subclasses declare in their constructors and returns the
 * results in the CyroRex validation format, either for the whole model or for one named property.
 * Both typed Validate methods turn each FluentValidation failure into a MemberValidationFailure
 * through one shared converter. The non-generic interface methods cast the object model to TModel
 * and pass it to the typed methods. A ValidationConstraints value attached to a rule as custom
 * state becomes the failure's error code.
 */
using System;
using System.Linq;

using FluentValidation;
using FluentValidation.Internal;
using FluentValidation.Results;
using CyroRex.mPOS.Core.Validation;
using CyroRex.Validation;

using ValidationResult = CyroRex.Validation.ValidationResult;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>
    /// Base class for validators built on FluentValidation rules.
    /// </summary>
    /// <typeparam name="TModel">The type of the validated model.</typeparam>
    public abstract class BaseFluentValidator<TModel> : AbstractValidator<TModel>, CyroRex.Validation.IValidator<TModel>, CyroRex.Validation.IValidator
    {
        /// <summary>
        /// Validates the specified model.
        /// </summary>
        /// <param name="model">The model to validate.</param>
        public new ValidationResult Validate(TModel model)
        {
            // The new modifier hides the inherited Validate, so this method runs only when the
            // caller's static type is this class or a subclass.
            var failures = base.Validate(model).Errors
                .Select(ConvertToMemberValidationFailure)
                .ToList();

            return new ValidationResult(failures);
        }

        /// <summary>
        /// Validates a single property of the specified model.
        /// </summary>
        /// <param name="model">The model to validate.</param>
        /// <param name="propertyName">The name of the property to validate.</param>
        public ValidationResult Validate(TModel model, string propertyName)
        {
            string[] propertyNames = new string[] { propertyName };
            PropertyChain propertyChain = new PropertyChain();
            // Only rules whose property name is in the one-element array run, so rules for other
            // properties add no failures.
            MemberNameValidatorSelector selector = new MemberNameValidatorSelector(propertyNames);
            ValidationContext<TModel> context = new ValidationContext<TModel>(model, propertyChain, selector);

            var failures = base.Validate(context).Errors
                .Select(ConvertToMemberValidationFailure)
                .ToList();

            return ValidationResult.Create(failures);
        }

        private static MemberValidationFailure ConvertToMemberValidationFailure(ValidationFailure failure)
        {
            if (failure == null)
            {
                throw new ArgumentNullException("failure");
            }

            string errorCode = null;

            // A constraint whose enum value is 3 gives the error code "3". Failures with other
            // custom state, or with none, keep a null code.
            if (failure.CustomState is ValidationConstraints constraint)
            {
                errorCode = ((int)constraint).ToString();
            }

            return new MemberValidationFailure(failure.PropertyName, failure.ErrorMessage, errorCode, failure.AttemptedValue);
        }

        /// <summary>
        /// The cast throws InvalidCastException when the model is not a TModel.
        /// </summary>
        ValidationResult CyroRex.Validation.IValidator.Validate(object model)
        {
            return Validate((TModel)model);
        }

        ValidationResult CyroRex.Validation.IValidator.Validate(object model, string propertyName)
        {
            return Validate((TModel)model, propertyName);
        }
    }
}
