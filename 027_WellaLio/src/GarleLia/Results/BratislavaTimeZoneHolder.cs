/*
 * Supplies a date-time provider fixed to the time zone that the helper resolves once into a static
 * field, which every instance then shares.
 */
using System;

namespace GarleLia.Results;

internal sealed class BratislavaTimeZoneHolder : global::WellaLio.Infrastructure.DateTimeProvider.DateTimeProvider
{
	public static readonly TimeZoneInfo BratislavaTimeZone = WellaLio.Core.Data.Helpers.TimeZoneHelper.GetEuropeBratislavaTimeZone();

	public BratislavaTimeZoneHolder()
		: base(BratislavaTimeZone)
	{
	}
}
