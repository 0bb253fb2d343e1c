namespace CollectionExtensions;

internal enum PinCommand
{
    Pin2,
    Pin5,
}
