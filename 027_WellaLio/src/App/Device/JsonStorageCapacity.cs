namespace App.Device;

internal readonly struct JsonStorageCapacity
{
}
