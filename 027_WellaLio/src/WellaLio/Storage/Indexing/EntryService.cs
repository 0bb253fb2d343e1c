/*
 * Abstract base whose subclasses asynchronously look up the last memory-pointer index entry.
 */
using System.Threading.Tasks;
using CollectionExtensions;
using System.Threading;

namespace WellaLio.Storage.Indexing
{
    abstract class EntryService
    {
        /// <summary>
        /// The result is nullable, so callers must handle the case where no entry is returned.
        /// </summary>
        public abstract Task<IndexEntry?> FindLastMemoryPointerAsync(CancellationToken cancellationToken);
    }
}
