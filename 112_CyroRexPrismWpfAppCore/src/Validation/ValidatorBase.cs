using System;
using System.Linq;
using FluentValidation;

namespace CyroRex.PrismWpfApp.Core.Validation;

/// <summary>
/// A FluentValidation validator that view models can use as their <see cref="IValidator"/>.
/// </summary>
public abstract class ValidatorBase<T> : AbstractValidator<T>, IValidator
{
    /// <summary>
    /// Validates the whole model, or only the named property when memberName is given; a model of
    /// another type throws.
    /// </summary>
    public ValidationResult Validate(object model, string? memberName = null)
    {
        if (model is not T typedModel)
        {
            throw new ArgumentException($"The model must be of type {typeof(T)}.", nameof(model));
        }

        var context = string.IsNullOrEmpty(memberName)
            ? new ValidationContext<T>(typedModel)
            : ValidationContext<T>.CreateWithOptions(typedModel, options => options.IncludeProperties(memberName));

        var result = base.Validate(context);

        // Each FluentValidation failure becomes a member error, its property name serving as the
        // member path.
        return new ValidationResult(result.Errors
            .Select(i => (IMemberValidationError)new MemberValidationError(i.PropertyName, i.ErrorMessage))
            .ToList());
    }
}
