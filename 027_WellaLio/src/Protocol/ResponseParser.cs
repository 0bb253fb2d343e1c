namespace Protocol;

internal sealed class ResponseParser<T>
{
}
