namespace Assertions;

internal readonly struct HttpResponse
{
}
