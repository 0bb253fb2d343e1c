namespace App.Transport;

internal interface ConnectionEventSource
{
}
