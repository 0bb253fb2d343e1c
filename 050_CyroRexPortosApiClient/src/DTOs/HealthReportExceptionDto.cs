/*
 * Carries only the message of an exception reported by a health check entry.
 */
using System.Text.Json.Serialization;

namespace CyroRex.Portos.ApiClient.DTOs
{
	public sealed class HealthReportExceptionDto
	{
		public string Message { get; set; }
	}
}
