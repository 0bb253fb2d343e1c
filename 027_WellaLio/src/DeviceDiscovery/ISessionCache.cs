using WellaLio;

namespace DeviceDiscovery;

/// <summary>
/// The open QR payment sessions, found by their transaction id.
/// </summary>
internal interface ISessionCache
{
    int Count { get; }

    void Add(QrPaymentSession session);

    QrPaymentSession? Find(QrPaymentTransactionId transactionId);

    void Clear();
}
