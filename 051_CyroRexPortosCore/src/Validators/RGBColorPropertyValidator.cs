/*
 * Accepts a colour string made of a hash sign followed by exactly three or six hexadecimal digits,
 * in either case. The static method lets other code reuse the same pattern.
 */
using FluentValidation;
using FluentValidation.Validators;

namespace CyroRex.Portos.Core.Validators
{
	public sealed class RGBColorPropertyValidator<T> : PropertyValidator<T, string>
	{
		public override bool IsValid(ValidationContext<T> context, string value)
		{
			return IsRGBColorValid(value);
		}

		public static bool IsRGBColorValid(string color)
		{
			// For example "#fff" and "#A1B2C3" match, while "#ffff" and "fff" do not.
			return System.Text.RegularExpressions.Regex.IsMatch(color, "^#(?:[0-9a-fA-F]{3}){1,2}$");
		}

		protected override string GetDefaultMessageTemplate(string errorCode)
		{
			return Resources.ValidationMessages.InvalidRGBColor;
		}

		public override string Name { get; } = $"RGBColorPropertyValidator<{typeof(T)}>";
	}
}
