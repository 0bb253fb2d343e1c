/*
 * Static entry point that validates a model and throws InvalidOperationException when validation
 * reports errors.
 */
using System;

namespace WellaLio.Core.Validation.Helpers
{
	public static class Validator
	{
		private static readonly InstanceCache cache = new InstanceCache();

		/// <summary>
		/// Validator instances come from one static cache, so each TValidator type is created once,
		/// and that instance serves every later call from any thread.
		/// </summary>
		public static void EnsureValidity<TValidator, TModel>(TModel model)
			where TValidator : IValidator<TModel>, new()
		{
			var validator = cache.GetOrCreateInstance(typeof(TValidator), t => Activator.CreateInstance<TValidator>()) as IValidator<TModel>;

			EnsureValidity(validator, model);
		}

		/// <summary>
		/// Validates with the given validator instance.
		/// </summary>
		public static void EnsureValidity<TModel>(IValidator<TModel> validator, TModel model)
		{
			ValidationResult validationResult = validator.Validate(model);

			if (validationResult.HasErrors)
			{
				throw new InvalidOperationException("Validation failed. For details please refer to Exception.Data.");
			}
		}
	}
}
