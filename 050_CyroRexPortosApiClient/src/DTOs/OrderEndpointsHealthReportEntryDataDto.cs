/*
 * Payload of the order endpoints health entry: a list of per-endpoint items, which may be null.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace CyroRex.Portos.ApiClient.DTOs
{
	public sealed class OrderEndpointsHealthReportEntryDataDto
	{
		public List<OrderEndpointsHealthReportEntryDataItemDto> Entries { get; set; }
	}
}
