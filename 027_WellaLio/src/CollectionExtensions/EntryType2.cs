namespace CollectionExtensions;

internal enum EntryType2
{
    B,
    Backup,
    C,
    Certificate,
    DailyReport,
    ExternalCommunication,
    FreeSpace,
    Identity,
    LocationRegistrationRequest,
    LocationRegistrationResponse,
    ReceiptRegistrationRequest,
    ReceiptRegistrationResponse,
    Return,
    Sale,
    ShiftReport,
    Unknown,
}
