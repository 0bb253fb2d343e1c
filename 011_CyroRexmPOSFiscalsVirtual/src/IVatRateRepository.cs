/*
 * Declares an asynchronous, cancellable query that returns Vat entries as an array and takes no
 * filter.
 */
using CyroRex.mPOS.Core.Models;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Fiscals.Virtual
{
    public interface IVatRateRepository
    {
        Task<Vat[]> GetAll(CancellationToken cancellationToken);
    }
}
