/*
 * Abstract base for keyed health-check items; each item pairs a string key with one deserialized
 * check result.
 */
using Newtonsoft.Json;
namespace CyroRex.Portos.ApiClient.DTOs {
  public abstract class AggregateHealthReportEntryItemDto {
    protected AggregateHealthReportEntryItemDto() { }

    public string Key { get; set; }
    public HealthCheckResultDto Result { get; set; }
  }
}
