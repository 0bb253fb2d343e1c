/*
 * Checks that both X and Y of a Coordinates value lie in the closed range 0 to 1. For example, X
 * 0.5 and Y 1 pass, while -0.1 or 1.01 in either coordinate fails.
 */
using FluentValidation;
using FluentValidation.Validators;

using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Validators
{
	public sealed class CoordinatesPropertyValidator<T> : PropertyValidator<T, Coordinates>
	{
		public override bool IsValid(ValidationContext<T> context, Coordinates value)
		{
			return IsCoordinateValid(value.X) && IsCoordinateValid(value.Y);
		}

		public override string Name { get; } = $"CoordinatePropertyValidator<{typeof(T)}>";

		private static bool IsCoordinateValid(decimal coordinate)
		{
			return coordinate >= 0m && coordinate <= 1m;
		}
	}
}
