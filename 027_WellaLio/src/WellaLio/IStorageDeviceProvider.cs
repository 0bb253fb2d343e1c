namespace WellaLio;

internal interface IStorageDeviceProvider
{
}
