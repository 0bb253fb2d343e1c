namespace ChduLite.Initialization;

internal readonly struct ResponseValidator
{
}
