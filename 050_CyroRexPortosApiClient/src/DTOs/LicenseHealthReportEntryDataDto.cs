/*
 * License check details; the remaining days and the expiration date may each be absent.
 */
using System;
using System.Text.Json.Serialization;

namespace CyroRex.Portos.ApiClient.DTOs
{
	public sealed class LicenseHealthReportEntryDataDto
	{
		public int? RemaningDays   { get; set; }
		public DateTime? ExpirationDate { get; set; }
	}
}
