/*
 * A health report entry whose data is the list of keyed fiscal-printer check results.
 */
namespace CyroRex.Portos.ApiClient.DTOs {
  public sealed class FiscalPrintersHealthReportEntryDto : HealthReportEntryDto {
    public FiscalPrintersHealthReportEntryDataDto Data { get; set; }
  }
}
