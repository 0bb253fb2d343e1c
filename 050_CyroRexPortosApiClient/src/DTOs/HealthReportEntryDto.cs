/*
 * Base shape of a health check entry: description, duration, optional exception details and a
 * HealthStatus, which subclasses extend with a typed Data payload.
 */
using System;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Diagnostics.HealthChecks;

namespace CyroRex.Portos.ApiClient.DTOs
{
	public abstract class HealthReportEntryDto
	{
		public string                    Description { get; set; }
		public TimeSpan                  Duration    { get; set; }
		public HealthReportExceptionDto  Exception   { get; set; }
		public HealthStatus              Status      { get; set; }
	}
}
