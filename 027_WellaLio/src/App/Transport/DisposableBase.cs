namespace App.Transport;

internal abstract class DisposableBase
{
}
