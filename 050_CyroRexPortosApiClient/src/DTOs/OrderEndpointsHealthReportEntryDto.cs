/*
 * Order endpoints health entry whose Data holds the list of per-endpoint items.
 */
using System.Text.Json.Serialization;

namespace CyroRex.Portos.ApiClient.DTOs
{
	public sealed class OrderEndpointsHealthReportEntryDto : HealthReportEntryDto
	{
		public OrderEndpointsHealthReportEntryDataDto Data { get; set; }
	}
}
