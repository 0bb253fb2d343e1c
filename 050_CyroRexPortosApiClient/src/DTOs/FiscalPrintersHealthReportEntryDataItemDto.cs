/*
 * Concrete, publicly constructible item for that list; it adds nothing to the inherited key and
 * result.
 */
namespace CyroRex.Portos.ApiClient.DTOs {
  public sealed class FiscalPrintersHealthReportEntryDataItemDto : AggregateHealthReportEntryItemDto {
    public FiscalPrintersHealthReportEntryDataItemDto() { }
  }
}
