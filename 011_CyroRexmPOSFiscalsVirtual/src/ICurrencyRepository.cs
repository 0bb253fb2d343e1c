/*
 * Asynchronous source of the domestic Currency, with support for cancellation.
 */
using CyroRex.mPOS.Core.Models;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Fiscals.Virtual
{
	public interface ICurrencyRepository
	{
		Task<Currency> GetDomestic(CancellationToken cancellationToken);
	}
}
