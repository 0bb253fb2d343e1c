/*
 * Maps a stock name to an integer code that is declared as not yet assigned for that stock.
 */
namespace CyroRex.Portos.Link.Modules.Plus.Services;

internal interface IPluCodeProvider
{
    int GetUnassignedCodeForStock(string stockName);
}
