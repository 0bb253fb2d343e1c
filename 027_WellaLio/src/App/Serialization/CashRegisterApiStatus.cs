namespace App.Serialization;

internal sealed class CashRegisterApiStatus
{
}
