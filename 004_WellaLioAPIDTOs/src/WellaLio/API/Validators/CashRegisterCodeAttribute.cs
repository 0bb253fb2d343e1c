/*
 * Data-annotation check that a cash register code is 16 or 17 ASCII digits, the same pattern the
 * FluentValidation base rule uses.
 */
using System.ComponentModel.DataAnnotations;

namespace WellaLio.API.Validators
{
	public sealed class CashRegisterCodeAttribute : RegularExpressionAttribute
	{
		public CashRegisterCodeAttribute() : base(@"^[0-9]{16,17}$")
		{
		}
	}
}
