namespace App.Transport;

internal sealed class BlockProgress
{
}
