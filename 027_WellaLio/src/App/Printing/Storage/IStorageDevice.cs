namespace WellaLio.Core.Data;

internal interface IStorageDevice
{
}
