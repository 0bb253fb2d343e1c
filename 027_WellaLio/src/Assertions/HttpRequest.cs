namespace Assertions;

internal sealed class HttpRequest
{
}
