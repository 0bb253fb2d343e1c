/*
 * Opens the cash drawer on the given pin and returns a PrinterStatus.
 */
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;

namespace WellaLio.Core.Services
{
    public interface ICashDrawerService
    {
        Task<PrinterStatus> OpenDrawerAsync(DrawerPin pin, CancellationToken cancellationToken);
    }
}
