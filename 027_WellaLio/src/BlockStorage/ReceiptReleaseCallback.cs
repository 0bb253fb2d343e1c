using WellaLio;

namespace BlockStorage;

/// <summary>
/// Called once a receipt number token completes: with its number and whether it was committed.
/// </summary>
internal delegate void ReceiptReleaseCallback(ReceiptId id, bool committed);
