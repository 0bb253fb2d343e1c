namespace App.Serialization;

internal sealed class GenerateNewTransactionIdOptions
{
}
