using DeviceDiscovery;

namespace App.Serialization;

/// <summary>
/// A bank transfer notification received from the message broker: the topic it came on, the transfer and the raw
/// message as received.
/// </summary>
internal sealed class TransactionEventArgs : EventArgs
{
    public TransactionEventArgs(string topic, BankTransaction transaction, byte[] rawData)
    {
        Topic = topic ?? throw new ArgumentNullException(nameof(topic));
        Transaction = transaction ?? throw new ArgumentNullException(nameof(transaction));
        RawData = rawData ?? throw new ArgumentNullException(nameof(rawData));
    }

    public string Topic { get; }

    public BankTransaction Transaction { get; }

    public byte[] RawData { get; }
}
