using System;

namespace GarleLia.Results;

/// <summary>
/// Supplies the Europe/Bratislava zone, resolved once and shared by all instances.
/// </summary>
internal sealed class BratislavaTimeZoneHolder : global::App.ValidationRules.TimeZoneHolder
{
	public static readonly TimeZoneInfo BratislavaTimeZone = WellaLio.TimeZoneHelper.GetEuropeBratislavaTimeZone();

	public BratislavaTimeZoneHolder()
		: base(BratislavaTimeZone)
	{
	}
}
