using WellaLio.Core.Validation;
namespace WellaLio.Validation;

/// <summary>
/// Extension form of Validator.EnsureValidity, callable on the model it validates.
/// </summary>
public static class IValidatorExtensions
{
    /// <summary>
    /// Generic TModel keeps the concrete model type instead of boxing structs.
    /// </summary>
    public static void EnsureValidity<TValidator, TModel>(this TModel model)
        where TValidator : IValidator<TModel>, new() =>
        WellaLio.Core.Validation.Helpers.Validator.EnsureValidity<TValidator, TModel>(model);
}
