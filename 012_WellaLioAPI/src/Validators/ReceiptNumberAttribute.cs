/*
 * Accepts null or a uint passing ReceiptNumber.IsValid; an int or any other numeric type fails.
 */
using System.ComponentModel.DataAnnotations;

namespace WellaLio.API.Validators;

public sealed class ReceiptNumberAttribute : ValidationAttribute
{
	#region Overriden methods

	public override bool IsValid(object? value) => value is null
		|| value is uint uintValue && ReceiptNumber.IsValid(uintValue);

	#endregion
}
