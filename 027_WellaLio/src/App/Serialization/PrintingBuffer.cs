namespace App.Serialization;

internal sealed class PrintingBuffer
{
}
