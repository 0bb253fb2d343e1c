namespace App.Device;

internal sealed class ChduVersionFilter
{
}
