namespace Commands;

internal sealed class PrintOptions
{
}
