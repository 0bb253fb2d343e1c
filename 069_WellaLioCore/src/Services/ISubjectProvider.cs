/*
 * Looks up the Subject for a cash register code asynchronously.
 */
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;

namespace WellaLio.Core.Services
{
    public interface ISubjectProvider
    {
        Task<Subject> GetAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken);
    }
}
