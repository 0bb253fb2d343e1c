namespace App.Transport;

internal interface IReleaseNotifier
{
}
