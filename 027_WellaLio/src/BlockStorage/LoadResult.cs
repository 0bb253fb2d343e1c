using System.Collections.Generic;
using CollectionExtensions;

namespace BlockStorage;

/// <summary>
/// An entry read from (or written to) a storage device's memory: where it lies, whether it is
/// valid and structured, and its data.
/// </summary>
internal interface LoadResult
{
    uint Address { get; }

    uint BlocksCount { get; }

    bool IsValid { get; }

    bool IsStructured { get; }

    IReadOnlyList<byte> GetData();

    ReceiptRecord GetHeader();

    EntrySource GetStructured();
}
