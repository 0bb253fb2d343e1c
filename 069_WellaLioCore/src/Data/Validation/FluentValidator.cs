/*
 * Base class that runs FluentValidation rules and returns the core ValidationResult through both
 * the generic and the object-typed core validator interfaces. All four public Validate entry
 * points funnel into one private method, and subclasses adjust rule selection only through the
 * strategy hook.
 */
using Adapters;
using FluentValidation;
using FluentValidation.Internal;
using WellaLio.Core.Validation;

namespace WellaLio.Validation
{
    public abstract class FluentValidator<TModel> : AbstractValidator<TModel>, WellaLio.Core.Validation.IValidator<TModel>, WellaLio.Core.Validation.IValidator
    {
        private ValidationResult ValidateAndConvert(TModel model, string propertyName = null)
        {
            return this.Validate(model, options =>
            {
                // With a property name, only that property's rules run, while a null or empty name
                // validates the whole model. The filter is set before the subclass hook runs, so
                // the hook adds its options on top of it.
                if (!string.IsNullOrEmpty(propertyName))
                {
                    options.IncludeProperties(propertyName);
                }

                ConfigureValidationStrategy(options);
            }).ToValidationResult();
        }

        protected virtual void ConfigureValidationStrategy(ValidationStrategy<TModel> options)
        { }

        public ValidationResult Validate(TModel model)
        {
            return ValidateAndConvert(model);
        }

        public ValidationResult Validate(TModel model, string propertyName)
        {
            return ValidateAndConvert(model, propertyName);
        }
        
        ValidationResult WellaLio.Core.Validation.IValidator.Validate(object model)
        {
            // The cast throws InvalidCastException when the object is not a TModel.
            return ValidateAndConvert((TModel)model);
        }

        ValidationResult WellaLio.Core.Validation.IValidator.Validate(object model, string propertyName)
        {
            return ValidateAndConvert((TModel)model, propertyName);
        }
    }
}
