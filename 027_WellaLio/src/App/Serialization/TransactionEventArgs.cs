namespace App.Serialization;

internal sealed class TransactionEventArgs
{
}
