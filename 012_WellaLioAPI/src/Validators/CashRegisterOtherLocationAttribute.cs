/*
 * Accepts null or a string that CashRegisterOtherLocation.IsValid approves; a value of any other
 * type fails.
 */
using System.ComponentModel.DataAnnotations;

namespace WellaLio.API.Validators;

public sealed class CashRegisterOtherLocationAttribute : ValidationAttribute
{
	#region Overriden methods

	public override bool IsValid(object? value) => value is null
		|| value is string strValue && CashRegisterOtherLocation.IsValid(strValue);

	#endregion
}
