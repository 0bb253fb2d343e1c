/*
 * Validates a Role by requiring a non-empty Name and Label and at least one entry in both Rights
 * and EnvNames. Each failure reports the NotEmpty message.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FluentValidation;

using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Validators
{
	public sealed class RoleValidator : BaseFluentValidator<Role>
	{
		public RoleValidator()
		{
			RuleFor(m => m.Name)
				.NotEmpty()
				.WithMessage(Resources.ValidationMessages.NotEmpty);

			RuleFor(m => m.Label)
				.NotEmpty()
				.WithMessage(Resources.ValidationMessages.NotEmpty);

			RuleFor(m => m.Rights)
				.Must(RightsMustNotBeEmpty)
				.WithMessage(Resources.ValidationMessages.NotEmpty);

			RuleFor(m => m.EnvNames)
				.Must(EnvNamesMustNotBeEmpty)
				.WithMessage(Resources.ValidationMessages.NotEmpty);
		}

		/// <summary>
		/// Null fails, and any sequence with at least one element passes, even if that element is
		/// an empty string.
		/// </summary>
		private static Boolean RightsMustNotBeEmpty(IEnumerable<String> rights)
		{
			return rights != null && rights.Count() > 0;
		}
		private static Boolean EnvNamesMustNotBeEmpty(IEnumerable<String> envNames)
		{
			return envNames != null && envNames.Count() > 0;
		}
	}
}
