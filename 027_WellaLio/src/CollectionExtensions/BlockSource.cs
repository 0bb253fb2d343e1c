namespace CollectionExtensions;

/// <summary>
/// Turns the stored records' data objects into the bytes of a memory entry's payload and back.
/// </summary>
internal interface BlockSource
{
    byte[] Serialize<T>(T value);

    T Deserialize<T>(byte[] value);
}
