using WellaLio.Core.Validation;
using WellaLio.Core.Validation.Helpers;
namespace WellaLio.Validation;

/// <summary>
/// Extension form of Validator.EnsureValidity, callable on any validator instance.
/// </summary>
public static class IValidatorExtensions
{
    /// <summary>
    /// Generic TValidator keeps the concrete validator type instead of boxing structs.
    /// </summary>
    public static void EnsureValidity<TValidator, TModel>(this TValidator self, TModel model)
        where TValidator : IValidator<TModel> =>
        Validator.EnsureValidity(self, model);
}
