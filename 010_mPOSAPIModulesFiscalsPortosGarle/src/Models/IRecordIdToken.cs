using System.Threading;
using System.Threading.Tasks;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Models
{
    /// <summary>
    /// Represents a token with an intention to generate a unique fiscal operation Id
    /// (<see cref="RecordId" />). Token can be committed or released. Forbids modifying
    /// committed token.
    /// </summary>
    internal interface IRecordIdToken
    {
        /// <summary>
        /// Id reserved by this token.
        /// </summary>
        RecordId Id { get; }

        /// <summary>
        /// Marks the id as used; a committed token must not be changed afterwards.
        /// </summary>
        Task CommitAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Gives the id back unused.
        /// </summary>
        Task ReleaseAsync(CancellationToken cancellationToken);
    }
}
