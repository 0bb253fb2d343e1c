/*
 * Top level of a deserialized health report: the overall status, total duration and the per-check
 * entries.
 */
using System;
using Newtonsoft.Json;
using CyroRex.Portos.ApiClient.Serialization.Converters;
using Microsoft.Extensions.Diagnostics.HealthChecks;
namespace CyroRex.Portos.ApiClient.DTOs {
  public sealed class HealthReportDto {
    public HealthStatus Status { get; set; }
    public TimeSpan TotalDuration { get; set; }

    /// <summary>
    /// Entries are read and written by HealthReportEntriesDtoJsonConverter instead of the
    /// serializer's default handling.
    /// </summary>
    [JsonConverter(typeof(HealthReportEntriesDtoJsonConverter))]
    public HealthReportEntriesDto Entries { get; set; }
  }
}
