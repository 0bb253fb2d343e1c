/*
 * Data of the fiscal-printers entry: a list of keyed check results.
 */
using System.Collections.Generic;
namespace CyroRex.Portos.ApiClient.DTOs {
  public sealed class FiscalPrintersHealthReportEntryDataDto {
    public List<FiscalPrintersHealthReportEntryDataItemDto> Entries { get; set; }
  }
}
