namespace App.Serialization;

internal sealed class TextBuilder<T>
{
}
