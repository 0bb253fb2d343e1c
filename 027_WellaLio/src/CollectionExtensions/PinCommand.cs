namespace Protocol;

internal enum PinCommand
{
    Pin2,
    Pin5,
}
