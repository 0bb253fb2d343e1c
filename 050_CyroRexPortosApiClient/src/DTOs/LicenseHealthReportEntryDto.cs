/*
 * License health entry whose Data holds the remaining days and expiration date.
 */
using System.Text.Json.Serialization;

namespace CyroRex.Portos.ApiClient.DTOs
{
	public sealed class LicenseHealthReportEntryDto : HealthReportEntryDto
	{
		public LicenseHealthReportEntryDataDto Data { get; set; }
	}
}
