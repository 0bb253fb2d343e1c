namespace CyroRex.Portos.Link.Modules.Plus.Services.Csv;

/// <summary>
/// The PLUs in a CSV file.
/// </summary>
internal interface ICsvStockService : ISyncStockService
{
}
