namespace CollectionExtensions;

/// <summary>
/// The type of a stored entry, kept as one byte in its header. The types the index knows have the
/// values of its MemoryEntryType, which reads the same headers; the others follow them.
/// </summary>
internal enum EntryType2
{
    Unknown = 0,
    ReceiptRegistrationRequest = 1,
    ReceiptRegistrationResponse = 2,
    LocationRegistrationRequest = 3,
    LocationRegistrationResponse = 4,
    Identity = 5,
    Certificate = 6,
    Backup = 7,
    ExternalCommunication,
    B,
    C,
    DailyReport,
    FreeSpace,
    Return,
    Sale,
    ShiftReport,
}
