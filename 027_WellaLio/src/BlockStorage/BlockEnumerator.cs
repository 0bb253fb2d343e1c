using System.Collections.Generic;

namespace BlockStorage;

/// <summary>
/// Walks the entries of a storage device's memory, from the last written block back to the first.
/// </summary>
internal interface BlockEnumerator : IAsyncEnumerator<BlockCursor>
{
}
