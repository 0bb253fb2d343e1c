/*
 * Validates a colour string against a hex pattern. Values that are not strings, including null,
 * throw ArgumentException instead of failing.
 */
using System;
using System.Text.RegularExpressions;

using FluentValidation.Validators;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	public sealed class RGBColorPropertyValidator : PropertyValidator
    {
		public RGBColorPropertyValidator()
			: base(ValidationMessages.InvalidRGBColor)
		{ 
		}

		protected override bool IsValid(PropertyValidatorContext context)
		{
			if (context.PropertyValue is not string color)
			{
				throw new ArgumentException("String parameter is expected in RGBColorValidator.");
			}

			return IsRGBColorValid(color);
		}

		/// <summary>
		/// Check input format: #rgb or #rrggbb
		/// </summary>
		public static bool IsRGBColorValid(string color)
		{
			// The group of three hex digits repeats once or twice, so #abc and #a1B2c3 match while
			// #abcd and abc do not.
			return Regex.IsMatch(color, @"^#(?:[0-9a-fA-F]{3}){1,2}$");
		}
	}
}
