namespace WellaLio;

internal enum DeviceType
{
    SdCard,
    SerialPort,
}
