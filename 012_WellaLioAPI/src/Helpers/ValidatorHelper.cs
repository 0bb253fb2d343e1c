/*
 * Runs a core validator on the object held by a DataAnnotations context and turns its result into
 * DataAnnotations results.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using WellaLio.API.Extensions;
using IValidator = WellaLio.Core.Validation.IValidator;
using WellaLio.Validation;
using ValidationResult = System.ComponentModel.DataAnnotations.ValidationResult;

namespace WellaLio.API.Helpers;

public static class ValidatorHelper
{
	public static IEnumerable<ValidationResult> Validate(IValidator validator, ValidationContext validationContext)
	{
		if (validator is null) throw new ArgumentNullException(nameof(validator));
		if (validationContext is null) throw new ArgumentNullException(nameof(validationContext));

		// Validation runs now, but the conversion is lazy, so results are built only as the caller
		// enumerates them.
		WellaLio.Core.Validation.ValidationResult result = validator.Validate(validationContext.ObjectInstance);
		IEnumerable<ValidationResult> validationResults = result.ToValidationResults(validationContext.MemberName);
		return validationResults;
	}
}
