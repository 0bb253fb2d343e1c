/*
 * Lets a core validator be called as an extension method that returns DataAnnotations validation
 * results; ValidatorHelper.Validate does the work.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using WellaLio.API.Helpers;
using IValidator = WellaLio.Core.Validation.IValidator;
using WellaLio.Validation;
using ValidationResult = System.ComponentModel.DataAnnotations.ValidationResult;

namespace WellaLio.API.Extensions;

public static class IValidatorExtensions
{
	public static IEnumerable<ValidationResult> Validate(this IValidator self, ValidationContext validationContext)
		=> ValidatorHelper.Validate(self, validationContext);
}
