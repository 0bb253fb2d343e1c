namespace Protocol;

internal readonly struct MessageBuffer2
{
}
