namespace BlockStorage;

/// <summary>
/// Where an entry lies in a storage device's memory, whether it is valid and structured, and the
/// header of a structured one.
/// </summary>
internal interface BlockCursor
{
    uint Address { get; }

    uint BlocksCount { get; }

    bool IsValid { get; }

    bool IsStructured { get; }

    ReceiptRecord GetHeader();
}
