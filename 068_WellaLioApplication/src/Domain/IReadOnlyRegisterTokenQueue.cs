using WellaLio.Core.Data;

namespace WellaLio.Application.Domain
{
    /// <summary>
    /// A queue of register tokens that the queue processor reads and watches.
    /// </summary>
    internal interface IReadOnlyRegisterTokenQueue : IReadOnlyObservableQueue<RegisterToken>
    {
    }
}
