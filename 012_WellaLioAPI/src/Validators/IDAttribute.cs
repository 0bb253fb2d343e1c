/*
 * Accepts null or a string passing ID.IsValid; a value of any other type is rejected.
 */
using System.ComponentModel.DataAnnotations;

namespace WellaLio.API.Validators;

public sealed class IDAttribute : ValidationAttribute
{
	#region Overriden methods

	public override bool IsValid(object? value) => value is null || value is string strValue && ID.IsValid(strValue);

	#endregion
}
