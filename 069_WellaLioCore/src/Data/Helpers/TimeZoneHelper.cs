using System;
using System.Runtime.InteropServices;

namespace WellaLio.Core.Data.Helpers
{
	public static class TimeZoneHelper
	{
		private static TimeZoneInfo timeZoneToUse;
		private static readonly object lockToken = new object();

		private const string BratislavaZoneId = "Europe/Bratislava";
		private const string WindowsBratislavaZoneId = "Central European Standard Time";

		/// <summary>
		/// Gets the Europe/Bratislava time zone, looked up once by the zone id of the current operating system.
		/// </summary>
		public static TimeZoneInfo GetEuropeBratislavaTimeZone()
		{
			// The lock keeps the lookup to a single call even when the first calls come from
			// several threads.
			lock (lockToken)
			{
				if (timeZoneToUse == null)
				{
					timeZoneToUse = GetTimeZone();
				}
			}

			return timeZoneToUse;
		}

		private static TimeZoneInfo GetTimeZone()
		{
			// Windows keeps its own zone ids, while other systems use the IANA id;
			// FindSystemTimeZoneById throws if the id is not known.
			return TimeZoneInfo.FindSystemTimeZoneById(
				RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? WindowsBratislavaZoneId : BratislavaZoneId);
		}
	}
}
