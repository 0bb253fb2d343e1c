namespace CyroRex.Portos.Link.Modules.Plus.Services.Xls;

/// <summary>
/// The stock context in one Excel workbook, one sheet per data set.
/// </summary>
internal interface IXlsStockService : ISyncStockService
{
}
