namespace Protocol;

internal sealed class Channel
{
}
