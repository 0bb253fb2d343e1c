namespace App.Printing;

internal sealed class TextElement
{
}
