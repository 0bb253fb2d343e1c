/*
 * Supplies a PLU code for a stock when a PLU lacks one.
 */
namespace CyroRex.Portos.Link.ExportModules.Plus.Csv.Services
{
	interface IPluCodeProvider
	{
		int GetCodeForStock (string stockName);
	}
}
