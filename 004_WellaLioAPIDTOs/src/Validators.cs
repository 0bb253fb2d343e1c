/*
 * Shared FluentValidation rule for receipt item lists: the list must be non-empty and hold no more
 * than 500 items.
 */
using System;
using System.Collections.Generic;
using FluentValidation;
using WellaLio.Resources;

namespace WellaLio.API.DTOs
{
	internal static class Validators
	{
		/// <summary>
		/// Stop cascade means a null or empty list fails NotEmpty and is never counted; 500 items
		/// pass, while 501 fail with MaxItemsCountExceeded, the message set only on the count rule.
		/// </summary>
		internal static IRuleBuilderOptions<T, IList<ReceiptItemDTO>> ItemsCount<T>(this IRuleBuilderInitial<T, IList<ReceiptItemDTO>> ruleBuilder)
		{
			return ruleBuilder
				.Cascade(CascadeMode.Stop)
				.NotEmpty()
				.Must((Func<IList<ReceiptItemDTO>, bool>)(x => x.Count <= 500))
				.WithMessage(ValidationMessages.MaxItemsCountExceeded);
		}
	}

}
