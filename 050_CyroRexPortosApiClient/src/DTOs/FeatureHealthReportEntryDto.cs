/*
 * A health report entry whose data is the feature dictionary with its display-name lookup.
 */
namespace CyroRex.Portos.ApiClient.DTOs {
  public class FeatureHealthReportEntryDto : HealthReportEntryDto {
    public FeatureHealthReportEntryDataDto Data { get; set; }
  }
}
