/*
 * Runs FluentValidation's rules and maps each failure into a MemberValidationFailure carrying the
 * property name, message, error code and attempted value. Error codes come from a
 * ValidationConstraint stored as custom state by WithErrorCode; any other state leaves the code
 * null. The non-generic interface methods cast the object to TModel, so a model of another type
 * fails the cast.
 */
using System;
using System.Linq;
using FluentValidation;
using FluentValidation.Internal;
using CyroRex.Calrevo.Core.Validation;
using CyroRex.Validation;
using ValidationResult = CyroRex.Validation.ValidationResult;

namespace CyroRex.Portos.Core.Validators;

/// <summary>
/// Wraps FluentValidation so that callers get the CyroRex.Validation result types.
/// </summary>
public abstract class BaseFluentValidator<TModel> : AbstractValidator<TModel>, CyroRex.Validation.IValidator<TModel>, CyroRex.Validation.IValidator
{
    public ValidationResult Validate(TModel model)
    {
        // base.Validate runs the rules that the subclass constructor declared.
        var validationResult = base.Validate(model);

        return new ValidationResult(validationResult.Errors.Select(ConvertToMemberValidationFailure).ToList());
    }

    public ValidationResult Validate(TModel model, string propertyName)
    {
        if (string.IsNullOrEmpty(propertyName))
        {
            return Validate(model);
        }

        // Restricts the run to rules for the named member; a null or empty name validates the
        // whole model instead.
        var selector = new MemberNameValidatorSelector(new[] { propertyName });
        var context = new ValidationContext<TModel>(model, new PropertyChain(), selector);
        var validationResult = base.Validate(context);

        return ValidationResult.Create(validationResult.Errors.Select(ConvertToMemberValidationFailure).ToList());
    }

    private static MemberValidationFailure ConvertToMemberValidationFailure(FluentValidation.Results.ValidationFailure failure)
    {
        _ = failure ?? throw new ArgumentNullException(nameof(failure));

        string? errorCode = null;

        if (failure.CustomState is ValidationConstraint constraint)
        {
            errorCode = constraint.Name;
        }

        return new MemberValidationFailure(
            failure.PropertyName,
            failure.ErrorMessage,
            errorCode,
            failure.AttemptedValue
        );
    }

    #region IValidator<TModel>

    ValidationResult CyroRex.Validation.IValidator.Validate(object model) => Validate((TModel)model);

    ValidationResult CyroRex.Validation.IValidator.Validate(object model, string propertyName) => Validate((TModel)model, propertyName);

    #endregion
}
