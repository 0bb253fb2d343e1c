/*
 * Per-endpoint item of the order endpoints check, adding no members to its base item type.
 */
using System.Text.Json.Serialization;

namespace CyroRex.Portos.ApiClient.DTOs
{
	public sealed class OrderEndpointsHealthReportEntryDataItemDto : AggregateHealthReportEntryItemDto
	{
	}
}
