using WellaLio;
using WellaLio.Core.Services;

namespace BlockStorage;

/// <summary>
/// The last receipt number handed out per register, year and month, moved only forward.
/// </summary>
internal interface IReceiptTracker
{
    ReceiptId GetLast(ReceiptNumberSelector selector);

    bool TryAdvance(ReceiptId id);
}
