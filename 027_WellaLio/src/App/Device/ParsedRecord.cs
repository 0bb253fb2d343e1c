namespace App.Device;

internal readonly struct ParsedRecord
{
}
