namespace App.Device;

internal abstract class ClockSource
{
}
