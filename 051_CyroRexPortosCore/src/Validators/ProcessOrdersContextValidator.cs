/*
 * Validates a ProcessOrdersContext by requiring that no ticket id in TicketIds is null or empty.
 */
using System;
using System.Linq;

using FluentValidation;

using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Validators
{
	public sealed class ProcessOrdersContextValidator : BaseFluentValidator<ProcessOrdersContext>
	{
		public ProcessOrdersContextValidator()
		{
			// An empty collection passes, since All returns true when there are no elements.
			RuleFor(m => m.TicketIds)
				.Must(ids => ids.All(id => !String.IsNullOrEmpty(id)))
				.WithMessage(Resources.ValidationMessages.CollectionContainsEmptyElement);
		}
	}
}
