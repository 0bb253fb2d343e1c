using System.Threading;
using System.Threading.Tasks;
using BlockStorage;
using CollectionExtensions;

namespace App.Printing.Storage;

/// <summary>
/// Writing a structured memory entry: how many blocks it takes, and the write itself.
/// </summary>
internal interface IStorageSizing
{
    ushort GetBlockCount(EntrySource source);

    Task<LoadResult> WriteBlockAsync(EntrySource source, CancellationToken cancellationToken);
}
