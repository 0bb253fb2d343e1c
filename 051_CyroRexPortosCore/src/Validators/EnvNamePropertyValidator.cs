/*
 * Accepts a string only when EnvsHelper.IsEnvironmentNameKnown reports it as a known environment
 * name, and otherwise reports the EnvName resource message.
 */
using FluentValidation;
using FluentValidation.Validators;

using CyroRex.Portos.Core.Helpers;

namespace CyroRex.Portos.Core.Validators
{
	public sealed class EnvNamePropertyValidator<T> : PropertyValidator<T, string>
	{
		public override bool IsValid(ValidationContext<T> context, string value)
		{
			return EnvsHelper.IsEnvironmentNameKnown(value);
		}

		protected override string GetDefaultMessageTemplate(string errorCode)
		{
			return Resources.ValidationMessages.EnvName;
		}

		public override string Name { get; } = $"EnvNamePropertyValidator<{typeof(T)}>";
	}
}
