/*
 * Rejects a context whose TicketIds contains any null or empty string. An empty collection passes,
 * because All holds when there are no elements.
 */
using System.Linq;

using FluentValidation;

using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	public sealed class ProcessOrdersContextValidator : BaseFluentValidator<ProcessOrdersContext>
	{
		public ProcessOrdersContextValidator()
		{
			RuleFor(m => m.TicketIds)
				.Must((ids) => ids.All((id) => !string.IsNullOrEmpty(id))).WithMessage(ValidationMessages.CollectionContainsEmptyElement);
		}
	}
}
