namespace App.Device;

internal sealed class RequestContext
{
}
