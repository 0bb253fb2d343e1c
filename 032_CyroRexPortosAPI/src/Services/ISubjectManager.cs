/*
 * Extends subject reading with an asynchronous, cancellable way to store a new subject.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.API.Services
{
    public interface ISubjectManager : ISubjectProvider
    {
        Task SetSubjectAsync(Subject subject, CancellationToken cancellationToken);
    }

}
