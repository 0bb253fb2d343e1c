/*
 * Extension form of validation: runs the validator on the model and throws
 * InvalidOperationException when the result has errors, and returns without effect when the model
 * is valid.
 */
using System;

namespace WellaLio.Core.Validation.Extensions
{
	public static class IValidatorExtensions
	{
		public static void EnsureValidity<TValidator, TModel>(this TValidator self, TModel model) where TValidator : IValidator<TModel>
		{
			ValidationResult validationResult = self.Validate(model);

			if (validationResult.HasErrors)
			{
				throw new InvalidOperationException("Validation failed. For details please refer to Exception.Data.");
			}
		}
	}
}
