namespace CashRegister;

internal interface IDeviceMemory
{
}
