/*
 * Accepts a nullable GeoCoordinates only when it has a value whose longitude and latitude both
 * pass the checks defined on GeoCoordinates. A null value always fails.
 */
using System;

using FluentValidation;
using FluentValidation.Validators;

using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Validators
{
	public sealed class GeoCoordinatesPropertyValidator<T> : PropertyValidator<T, GeoCoordinates?>
	{
		public override String Name { get; } = $"GeoCoordinatesPropertyValidator<{typeof(T)}>";

		public override Boolean IsValid(ValidationContext<T> context, GeoCoordinates? value)
		{
			return value.HasValue &&
				GeoCoordinates.IsValidLongitude(value.Value.Longitude) &&
				GeoCoordinates.IsValidLatitude(value.Value.Latitude);
		}
	}
}
