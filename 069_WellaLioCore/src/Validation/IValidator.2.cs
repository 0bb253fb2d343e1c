/*
 * Typed validator for TModel that checks the whole model or one named property.
 */
namespace WellaLio.Core.Validation
{
    public interface IValidator<in TModel> : IValidator
    {
        ValidationResult Validate(TModel model);

        ValidationResult Validate(TModel model, string propertyName);
    }
}
