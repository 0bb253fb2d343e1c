namespace Storage;

internal readonly struct DeviceSession
{
}
