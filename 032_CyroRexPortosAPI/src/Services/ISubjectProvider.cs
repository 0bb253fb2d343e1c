/*
 * Supplies the current subject asynchronously, plus a change token that signals when it is
 * reloaded.
 */
using Microsoft.Extensions.Primitives;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.API.Services
{
    public interface ISubjectProvider
    {
        IChangeToken GetReloadToken();

        Task<Subject> GetSubjectAsync(CancellationToken cancellationToken);
    }
}
