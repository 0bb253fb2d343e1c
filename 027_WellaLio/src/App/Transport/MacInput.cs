namespace App.Transport;

internal sealed class MacInput
{
}
