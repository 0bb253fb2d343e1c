namespace App.Serialization;

internal abstract class TextBuilder<T>
{
}
