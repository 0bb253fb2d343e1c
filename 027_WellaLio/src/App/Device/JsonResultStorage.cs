namespace App.Device;

internal sealed class JsonResultStorage
{
}
