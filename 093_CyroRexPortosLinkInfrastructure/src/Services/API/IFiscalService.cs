/*
 * Fiscal device operations: list the active fiscals, and print a nonfiscal record on a fiscal
 * chosen by name. Both operations can be cancelled.
 */
using CyroRex.mPOS.Core.Models;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.Infrastructure.Services.API
{
    public interface IFiscalService
    {
        Task<Fiscal[]> GetAllActive(CancellationToken cancellationToken);

        Task PrintNonfiscalRecord(string fiscalName, NonfiscalRecordContext nonfiscalRecord, CancellationToken cancellationToken);
    }
}
