/*
 * Wire shape of one health-check result: a status from the HealthStatus enum, a description,
 * optional exception details and arbitrary named data values.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Diagnostics.HealthChecks;
namespace CyroRex.Portos.ApiClient.DTOs {
  public sealed class HealthCheckResultDto {
    public Dictionary<string, object> Data { get; set; }
    public string Description { get; set; }
    public HealthReportExceptionDto Exception { get; set; }
    public HealthStatus Status { get; set; }
  }
}
