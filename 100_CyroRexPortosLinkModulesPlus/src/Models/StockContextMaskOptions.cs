/*
 * Bit flags that select entity kinds; the values are distinct powers of two, so they can be
 * combined with bitwise OR.
 */
namespace CyroRex.Portos.Link.Modules.Plus.Models;

[Flags]
internal enum StockContextMaskOptions
{
	None = 0,
	ArticleCategories = 1,
	Plus = 2,
	OrderEndpoints = 4,
	Stocks = 8,
	Vats = 16,
	Companies = 32,
	/// <summary>
	/// The value -1 sets every bit, so All includes every flag.
	/// </summary>
	All = -1
}
