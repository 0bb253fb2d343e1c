/*
 * Checks that a property holds a Coordinates value whose X and Y both lie in the closed range 0 to
 * 1, and builds the error message from those same bounds.
 */
using FluentValidation.Validators;

using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	public sealed class CoordinatePropertyValidator : PropertyValidator
	{
		public CoordinatePropertyValidator()
			: base(string.Format(ValidationMessages.InclusiveRangeFormat, decimal.Zero, decimal.One))
		{
		}

		protected override bool IsValid(PropertyValidatorContext context)
		{
			if (context.PropertyValue is Coordinates coordinates)
			{
				return IsCoordinateValid(coordinates.X) && IsCoordinateValid(coordinates.Y);
			}
			else
			{
				// Null or any value that is not Coordinates fails rather than being skipped.
				return false;
			}
		}
		private static bool IsCoordinateValid(decimal coordinate)
        {
			return coordinate >= decimal.Zero && coordinate <= decimal.One;
		}
    }
}
