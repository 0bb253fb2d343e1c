namespace App.Transport;

internal sealed class ErrorReceivedEventArgs
{
}
