namespace App.Serialization;

internal sealed class Transaction
{
}
